/*
 * Runs a steal-a-car mission. A random car spawns at a random waypoint and is marked with an icon
 * and the checkpoint arrow, and driving it into the main checkpoint completes the mission. Getting
 * into the car moves the arrow to the checkpoint, and getting out moves it back. The car being
 * destroyed, the player dying or a timed mission's timer reaching zero fails it. EndMission
 * removes every subscription and the car, and it spawns a car at a fixed spot if no traffic car is
 * near it.
 */
using UnityEngine;
using SOLTAZO;

namespace SOLTAZO
{
    public class SOLTAZOMissionCarSteal : SOLTAZOMissionTemplate
    {
        private VehicleInfo car;

        private IconFollower icon;

        public SOLTAZOMissionCarSteal(SOLTAZOMissionInfo _info)
        {
            info = _info;
        }



        private void CreateAuto()
        {
            Vector3 pos = new Vector3(0, 0, 0);
            Quaternion rot = new Quaternion();
            rot.eulerAngles = new Vector3(0, 270, 0);

            // Random.Range with ints excludes the top, so the car ID is 1 to 7.
            car = StaticCarData.CreateCarByIDAtPosition(UnityEngine.Random.Range(1, 8), pos, rot).GetComponent<VehicleInfo>();
            if (car.VehicleType == VehicleInfo.VehicleKind.Traffic)
            {
                TSNavigation navigation = car.GO.GetComponent<TSNavigation>();
                TSTrafficAI trafficAI = car.GO.GetComponent<TSTrafficAI>();

                // Traffic cars have navigation and AI turned off so the mission car stays where it
                // is placed.
                navigation.enabled = false;
                trafficAI.enabled = false;
            }
            
            // The spawn position set above is replaced by a random waypoint.
            car.TF.position = WaypointsCars.I.GetWaypoint().position;

            Transform myIconMarker = (GameObject.Instantiate(PrefabsData.Get("Icon")) as GameObject).transform;
            myIconMarker.localScale = Vector3.one * 30;

            icon = myIconMarker.gameObject.GetComponent<IconFollower>();

            icon.Init(car.transform);

            if (!car.GO.activeSelf) car.GO.SetActive(true);

            car.GO.AddComponent<FlippedCarDamage>();
        }


        protected override void AddMission()
        {
            if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
            {
                SOLTAZOTimeController.I.ActivateTimer(info.CurrentTimer, false);
                SOLTAZOTimeController.I.TimedEvent += ChangeTime;
            }

            // The car must exist before its transform goes to the arrow and its death event is
            // hooked.
            CreateAuto();

            CheckPointArrow.Instance.AddTarget(car.TF);

            car.LifeControlVehicle.OnDeath += CarDestroyed;
            WaypointsCars.I.MainCheckPoint.Enter += CompleteMission;
            PlayerController.I.CarControl.InVehicle += EnterVehicle;
            PlayerController.I.CarControl.OutVehicle += ExitVehicle;
            CurrentPlayer.Info.LifeControl.OnDeath += PlayerIsDead;

            // Sends the first Change so listeners show the starting state.
            OnChange();
        }

        private void PlayerIsDead(GameObject sender)
        {
            FailMission();
        }

        private void ExitVehicle(VehicleInfo sender)
        {
            if (sender == car)
            {
                CheckPointArrow.Instance.AddTarget(car.TF);
                WaypointsCars.I.InActiveMainCheckPoint();
            }
        }

        private void EnterVehicle(VehicleInfo sender)
        {
            if (sender == car)
            {
                CheckPointArrow.Instance.Remove(sender.transform);
                WaypointsCars.I.ActiveMainCheckPoint();
            }
        }

        private void CarDestroyed(GameObject sender)
        {
            FailMission();
        }

        private void ChangeTime(System.TimeSpan newTimer)
        {
            info.CurrentTimer = newTimer;
            OnChange();

            // Any tick that leaves zero or fewer seconds fails the mission.
            if (info.CurrentTimer.TotalSeconds <= 0)
                FailMission();
        }

        protected override void EndMission()
        {
            if (car != null)
            {
                car.LifeControlVehicle.OnDeath -= CarDestroyed;
            }

            CheckPointArrow.Instance.Clear();
            WaypointsCars.I.InActiveMainCheckPoint();
            WaypointsCars.I.MainCheckPoint.Enter -= CompleteMission;
            PlayerController.I.CarControl.InVehicle -= EnterVehicle;
            PlayerController.I.CarControl.OutVehicle -= ExitVehicle;
            // The player is made to leave any vehicle before the car is destroyed below.
            PlayerController.I.CarControl.GetOutOfVehicle();

            CurrentPlayer.Info.LifeControl.OnDeath -= PlayerIsDead;

            if (car != null)
                GameObject.Destroy(car.GO);

            if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
            {
                SOLTAZOTimeController.I.DeactivateTimer();
                SOLTAZOTimeController.I.TimedEvent -= ChangeTime;
            }

            bool haveCar = false;
            Vector3 pos = new Vector3(-327, 21, 694);
            // Only colliders tagged TrafficCar within 5 units count; if there are none, car ID 5
            // is spawned at this spot.
            Collider[] colliders = Physics.OverlapSphere(pos, 5f);
            foreach (var item in colliders)
            {
                if (item.gameObject.tag == "TrafficCar")
                {
                    haveCar = true;
                }
            }
            if (!haveCar)
            {
                StaticCarData.CreateCarByIDAtPosition(5, pos, Quaternion.identity);
            }
        }
    }
}
