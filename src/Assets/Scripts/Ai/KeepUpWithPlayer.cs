/*
 * Paces an AI car against the player's car. Each frame, Update compares waypoint progress. If the
 * player is at an earlier waypoint, Wait is set and the car brakes in place until the player
 * catches up. Otherwise distance sets the speed cap: far away, the car is capped at 80 or left
 * unlimited; near, it follows the player's top speed and brakes when faster than the player.
 */
using UnityEngine;

public class KeepUpWithPlayer : MonoBehaviour
{
    AboutCar car;
    [HideInInspector]
    public AboutCar CarPlayer;
    Transform playerTransform;
    float speedLevel;
    public float distanceCutoff = 20f, DistExplode = 200f;
    public bool Wait, notStarted;

    void Awake()
    {
        car = GetComponent<AboutCar>();
        playerTransform = CurrentPlayer.CurrentObjectPlayerControl;
        CarPlayer = playerTransform.GetComponent<AboutCar>();
    }

    void Update()
    {
        if (CarPlayer.AI.GetCurrentWPPointNum() < car.AI.GetCurrentWPPointNum())
            Wait = true;

        if (!Wait)
        {
            //запоминаем исходную скорость
            if (car.AI.maximumSpeed != 81)
                speedLevel = car.AI.maximumSpeed;

            // The far threshold grows with this car's speed. With distanceCutoff 20 and 10 m/s,
            // the squared limit is 400 + 100 = 500, about 22.4 m.
            if (Vector3.SqrMagnitude(playerTransform.position - transform.position) > distanceCutoff * distanceCutoff + car.RB.velocity.sqrMagnitude)
            {
                if (car.AI.maximumSpeed > 80)
                {
                    car.AI.limitSpeed = false;
                    car.AI.isSpeedLimited = false;
                }
                else
                {
                    car.AI.limitSpeed = true;
                    car.AI.isSpeedLimited = true;
                    car.AI.maximumSpeed = 80f;
                    car.AI.speedLimit = 80f;
                }

                // Beyond DistExplode the car takes 200 damage on every frame it stays that far.
                if (Vector3.SqrMagnitude(playerTransform.position - transform.position) > DistExplode * DistExplode)
                    GetComponent<CarLifeControl>().SetDamage(200f);
            }
            else
            {
                float speedMax = 81f;

                if (CarPlayer.AI != null)
                    speedMax = CarPlayer.AI.maximumSpeed; //подравниваемся под скорость игрока
                car.AI.limitSpeed = true;
                car.AI.isSpeedLimited = true;

                //если игрок рядом, держимся за ним, скорость не меньше и не больше скорости игрока
                if (Vector3.SqrMagnitude(playerTransform.position - transform.position) < distanceCutoff * distanceCutoff)
                {
                    speedMax = 80f;
                    if (car.AI.carSpeed > CarPlayer.AI.carSpeed + 1)//если скорость выше - притормаживаем                
                        car.AI.EmergencyBrake(0.3f);
                }
                else
                {
                    car.AI.UnBrake();
                }

                // The lower of the chosen cap and the remembered speed wins: speedLevel 60 against
                // a player top speed of 100 gives 60.
                car.AI.maximumSpeed = Mathf.Min(speedMax, speedLevel);
                car.AI.speedLimit = Mathf.Min(speedMax, speedLevel);
            }

            if (car.AI.carSpeed < 1)
                car.AI.UnBrake();
        }
        else
        {
            //если уехала машина игрока, продолжаем ее ждать. Или ждем если еще не дошли до нужного места.
            if (CarPlayer.AI.GetCurrentWPPointNum() < car.AI.GetCurrentWPPointNum() ||
                (car.AI.GetCurrentWPPointNum() >= car.AI.GetPathLength() - 1 && CarPlayer.AI.GetCurrentWPPointNum() + 1 > 5))
            {
                car.AI.EmergencyBrake(notStarted ? 1 : 0.8f);// стоим на месте
				car.AI.doNotReset = true;
            }
            else
            {
                car.AI.UnBrake();
                Wait = false;
                notStarted = false;
				car.AI.doNotReset = false;
            }
        }
    }

}
