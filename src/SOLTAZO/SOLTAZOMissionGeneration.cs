/*
 * Builds randomized mission descriptions and the kill rules for kill missions. GetInfo first has
 * CreateMission set the giver, the ID, a random timed or untimed mode, a difficulty of 0 to 10 for
 * timed missions (0 otherwise) and an empty reward. It then calls the generator for the requested
 * type to fill the target count, timer, reward, icon and texts. Most generators scale reward and
 * time with difficultyFactor = 1 + Difficulty / 10, which runs from 1.0 to 2.0, squaring it for
 * money and dividing by it for time. Texts are Russian when StaticData.RUL is true and Chinese
 * otherwise.
 */
using System;
using UnityEngine;

namespace SOLTAZO
{
    public class SOLTAZOMissionGeneration
    {
        /// <summary>
        /// Returns the death filter for a kill mission by ID. ID 0 accepts deaths caused by a
        /// Player-tagged killer with no AboutCar component, and ID 1 accepts deaths caused by a
        /// Player-tagged killer whose AboutCar is the player's car per IsPlayerCar. Any other ID
        /// returns null. Both filters reject a Player-tagged victim and a null killer, and the
        /// &amp;&amp; short-circuits the null check ahead of the component lookups.
        /// </summary>
        public static Predicate<InfoAboutDeathUnit> GetConditionsPeopleKilling(int ID)
        {
            Predicate<InfoAboutDeathUnit> pred = null;

            switch (ID)
            {
                case 0:
                    pred = (arg) =>
                        arg.Killer != null && !arg.Victim.CompareTag("Player")
                        && arg.Killer.GetComponent<AboutCar>() == null && arg.Killer.CompareTag("Player")
                       ;
                    break;

                case 1:
                    pred = (arg) =>
                        arg.Killer != null && !arg.Victim.CompareTag("Player")
                        && PlayerController.I.CarControl.IsPlayerCar(arg.Killer.GetComponent<AboutCar>()) && arg.Killer.CompareTag("Player")
                        ;
                    break;
            }
            return pred;
        }

        public static SOLTAZOMissionInfo GetInfo(SOLTAZOTypeMission ID, int GiverID)
        {
            SOLTAZOMissionInfo newInfo = CreateMission((int)ID, GiverID);

            // ref lets each generator's assignments land in newInfo.
            switch(ID)
            {
                case SOLTAZOTypeMission.Courier:
                    CourierJob(ref newInfo);
                    break;

                case SOLTAZOTypeMission.StealingCars:
                    CarSteal(ref newInfo);
                    break;

                case SOLTAZOTypeMission.KillingPeople:
                    Massacre(ref newInfo);
                    break;

                case SOLTAZOTypeMission.Rampage:
                    Rampage(ref newInfo);
                    break;

                case SOLTAZOTypeMission.CrushTruck:
                    CrushTruck(ref newInfo);
                    break;

                case SOLTAZOTypeMission.Survival:
                    Chaoswalk(ref newInfo);
                    break;
            }
            return newInfo;
        }

        static SOLTAZOMissionInfo CreateMission(int ID, int GiverID)
        {
            SOLTAZOMissionInfo newInfo = new SOLTAZOMissionInfo();
            newInfo.GiverID = GiverID;

            newInfo.ID = (SOLTAZOTypeMission)ID;
            // Integer Range(0, 2) yields 0 or 1, which is cast to the mode; only Timed missions
            // get a random difficulty of 0 to 10.
            newInfo.TypeMissionMod = (SOLTAZOTypeMissionMod)UnityEngine.Random.Range(0, 2);
            newInfo.Difficulty = (newInfo.TypeMissionMod == SOLTAZOTypeMissionMod.Timed) ? UnityEngine.Random.Range(0, 11) : 0;

            newInfo.Reward = new SOLTAZOReward();

            // Every new description starts in Ready.
            newInfo.State = SOLTAZOMissionState.Ready;

            return newInfo;
        }

        static void Massacre(ref SOLTAZOMissionInfo newInfo)
        {
            newInfo.Giver = "任务";
            newInfo.icon = SOLTAZOIconMission.Kill;

            newInfo.TypeMission = SOLTAZOTypeMission.KillingPeople;
            newInfo.IsTarget = true;

            bool Timed = (newInfo.TypeMissionMod == SOLTAZOTypeMissionMod.Timed);

            // Range(2, 5) gives 2 to 4, so 10, 15 or 20 kills.
            newInfo.TargetCount = UnityEngine.Random.Range(2, 5) * 5;

            float difficultyFactor = 1.0f + (newInfo.Difficulty / 10.0f);

            // Money is 10 per kill times the factor squared, e.g. 20 kills at Difficulty 10 give
            // 10*20*2*2 = 800.
            newInfo.Reward.Add("money", Mathf.CeilToInt(10.0f * newInfo.TargetCount * difficultyFactor * difficultyFactor));

            // Ten seconds per kill divided by the factor, plus 30, e.g. 20 kills at factor 2 give
            // 100+30 = 130 seconds; it is computed for untimed missions too but only used by timed
            // ones.
            int Timer = Mathf.CeilToInt((10f / difficultyFactor) * newInfo.TargetCount) + 30;

            newInfo.TargetTimer = Timed ? new TimeSpan(0, 0, Timer) : TimeSpan.Zero;
            newInfo.CurrentTimer = newInfo.TargetTimer;

            // Timed missions add M16 ammo at 2 per difficulty point plus 10, e.g. 30 at Difficulty
            // 10.
            if (Timed)
                newInfo.Reward.Add("ammo_m16", (newInfo.Difficulty * 2) + 10);

            bool RUL = StaticData.RUL;
            newInfo.Name =  RUL ? "Массовое убийство" : "大狂欢";

            string Description = RUL ?  "Убей " + newInfo.TargetCount + " человек" : "狩猎 " + newInfo.TargetCount + " 目标";
            // The seconds clause is appended only for timed missions.
            newInfo.Description = Description + ((Timed) ? ( RUL ?  " за " + Timer + " секунд" : " 在 " + Timer + " 秒内") : string.Empty);

            newInfo.AddInfo =  RUL ? "Убивай людей подручными средствами" : "用各种方法狩猎目标";
        }

        static void CrushTruck(ref SOLTAZOMissionInfo newInfo)
        {
            newInfo.Giver = "任务";
            newInfo.icon = SOLTAZOIconMission.Kill;

            newInfo.TypeMission = SOLTAZOTypeMission.CrushTruck;
            newInfo.IsTarget = true;

            bool Timed = (newInfo.TypeMissionMod == SOLTAZOTypeMissionMod.Timed);

            // 20 to 50 people, since the upper bound 51 is excluded.
            newInfo.TargetCount = UnityEngine.Random.Range(20, 51);

            float difficultyFactor = 1.0f + (newInfo.Difficulty / 10.0f);

            newInfo.Reward.Add("money", Mathf.CeilToInt(10.0f * newInfo.TargetCount * difficultyFactor * difficultyFactor));

            // Five seconds per target divided by the factor, plus 60, e.g. 20 targets at
            // Difficulty 0 give 100+60 = 160 seconds and 200 money.
            int Timer = Mathf.CeilToInt((5f / difficultyFactor) * newInfo.TargetCount) + 60;

            newInfo.TargetTimer = Timed ? new TimeSpan(0, 0, Timer) : TimeSpan.Zero;
            newInfo.CurrentTimer = newInfo.TargetTimer;

            if (Timed)
                newInfo.Reward.Add("ammo_m16", (newInfo.Difficulty * 5) + 10);

            bool RUL = StaticData.RUL;
            newInfo.Name =  RUL ? "Размажь их!" : "马路杀手!";

            string Description = RUL ?  "Раздави автомобилем " + newInfo.TargetCount + " человек" : "开车碾压 " + newInfo.TargetCount + " 目标";
            newInfo.Description = Description + ((Timed) ? ( RUL ?  " за " + Timer + " секунд" : " 在 " + Timer + " 秒内") : string.Empty);

            newInfo.AddInfo =  RUL ? "Дави людей автомобилем" : "马路杀手";
        }

        static void CarSteal(ref SOLTAZOMissionInfo newInfo)
        {
            newInfo.Giver = "任务";
            
            newInfo.TypeMission = SOLTAZOTypeMission.StealingCars;
            newInfo.icon = SOLTAZOIconMission.Car;
            newInfo.IsTarget = true;

            bool Timed = (newInfo.TypeMissionMod == SOLTAZOTypeMissionMod.Timed);

            // A single car is the goal; Targets below only scales the reward and the time.
            newInfo.TargetCount = 1;

            float difficultyFactor = 1.0f + (newInfo.Difficulty / 10.0f);

            // 30, 35 or 40.
            int Targets = UnityEngine.Random.Range(6, 9) * 5;

            newInfo.Reward.Add("money", Mathf.CeilToInt(10.0f * Targets * difficultyFactor * difficultyFactor));

            // There is no flat bonus here, e.g. Targets 40 at factor 2 give 200 seconds and 1600
            // money.
            int Timer = Mathf.CeilToInt((10f / difficultyFactor) * Targets);

            newInfo.TargetTimer = Timed ? new TimeSpan(0, 0, Timer) : TimeSpan.Zero;
            newInfo.CurrentTimer = newInfo.TargetTimer;

            if (Timed)
                newInfo.Reward.Add("ammo_m16", (newInfo.Difficulty * 2) + 10);

            bool RUL = StaticData.RUL;

            newInfo.Name =  RUL ? "Угон автомобиля" : "汽车失窃";

            string Description = RUL ?  "Угони автомобиль" : "偷取轿车";
            newInfo.Description = Description + ((Timed) ? ( RUL ?  " за " + Timer + " секунд." : " 在 " + Timer + " 秒内.") : ".");
            // The delivery sentence is always appended after the first part, which ends in a
            // period.
            newInfo.Description += RUL ?  " И доставь в пункт назначения" : " 然后驾驶到指定地点";

            newInfo.AddInfo =  RUL ? "Угони автомобиль" : "汽车失窃";


        }

        static void Chaoswalk(ref SOLTAZOMissionInfo newInfo)
        {
            newInfo.Giver = "任务";

            newInfo.IsTarget = false;
            newInfo.TypeMission = SOLTAZOTypeMission.Survival;
            newInfo.icon = SOLTAZOIconMission.Cops;
            // Survival is always timed and draws its own difficulty, replacing what CreateMission
            // chose.
            newInfo.TypeMissionMod = SOLTAZOTypeMissionMod.Timed;
            newInfo.Difficulty = UnityEngine.Random.Range(0, 11);
            // 2 to 5, shown as the wanted star level in the description.
            newInfo.TargetCount = UnityEngine.Random.Range(2, 6);

            // 120 seconds plus 18 per difficulty point, so 120 to 300; the ceiling has no effect
            // on this integer.
            int Timer = Mathf.CeilToInt((18 * newInfo.Difficulty + 120));

            newInfo.TargetTimer = new TimeSpan(0, 0, Timer);
            newInfo.CurrentTimer = newInfo.TargetTimer;


            // For example, Difficulty 5 and 3 stars give a Timer of 210, money of 630 and ammo of
            // (5+1)*3*3 = 54.
            newInfo.Reward.Add("money", Timer * newInfo.TargetCount);

            newInfo.Reward.Add("ammo_m16", ((newInfo.Difficulty + 1) * newInfo.TargetCount)*newInfo.TargetCount);

            bool RUL = StaticData.RUL;
            newInfo.Name =  RUL ? "Прогулка под свинцовым дождём" : "全城通缉";

            string Description = RUL ? "Продержись живым " + Timer + " секунд при приследовании в " + newInfo.TargetCount + " звездах" : "生存于 " + Timer + " 秒内在 " + newInfo.TargetCount + "-星通缉中";
            newInfo.Description = Description;

            newInfo.AddInfo =  RUL ? "Переживи полицейскую облаву" : "在抓捕中存活";
        }

        static void CourierJob(ref SOLTAZOMissionInfo newInfo)
        {
            newInfo.Giver = "任务";

            newInfo.TypeMission = SOLTAZOTypeMission.Courier;
            newInfo.icon = SOLTAZOIconMission.Car;
            // Courier is always timed with its own difficulty, and it always pays ammo.
            newInfo.TypeMissionMod = SOLTAZOTypeMissionMod.Timed;
            newInfo.Difficulty = UnityEngine.Random.Range(0, 11);
            newInfo.TargetCount = 1;

            float difficultyFactor = 1.0f + (newInfo.Difficulty / 10.0f);
            // Integer Range(1, 2) only returns 1, so there are always 4 checkpoints.
            int Checkpoints = UnityEngine.Random.Range(1, 2) * 4;

            // 50 per checkpoint times the factor squared, e.g. Difficulty 10 gives 50*4*4 = 800
            // money and 30 + 20 = 50 seconds.
            newInfo.Reward.Add("money", Mathf.CeilToInt(50.0f * Checkpoints * difficultyFactor * difficultyFactor));

            int Timer = 30 + Mathf.CeilToInt((10f / difficultyFactor) * Checkpoints);

            newInfo.TargetTimer = new TimeSpan(0, 0, Timer);
            newInfo.CurrentTimer = newInfo.TargetTimer;

            newInfo.Reward.Add("ammo_m16", (newInfo.Difficulty * 2) + 10);

            bool RUL = StaticData.RUL;
            newInfo.Name =  RUL ? "Доставка" : "快递员";

            string Description = RUL ?  "Найди автомобиль с грузом" : "驾驶装着货物的车";
            newInfo.Description = Description+ ((RUL) ? " за " + Timer + " секунд. Доставь в пункт назначения" : " 在 " + Timer + " 秒内， 送到指定的地点");

            newInfo.AddInfo =  RUL ? "Доставь автомобиль с грузом" : "送到指定的地点";
        }

        static void Rampage(ref SOLTAZOMissionInfo newInfo)
        {
            newInfo.Giver = "任务";

            newInfo.TypeMission = SOLTAZOTypeMission.Rampage;
            newInfo.icon = SOLTAZOIconMission.Kill;
            newInfo.IsTarget = true;

            bool Timed = (newInfo.TypeMissionMod == SOLTAZOTypeMissionMod.Timed);

            // TargetCount counts damage points here, from 900 to 1399.
            newInfo.TargetCount = UnityEngine.Random.Range(900, 1400);

            float difficultyFactor = 1.0f + (newInfo.Difficulty / 10.0f);

            // The integer division by 82 comes after the ceiling, e.g. 984 damage at Difficulty 0
            // gives 9840/82 = 120 money.
            newInfo.Reward.Add("money", Mathf.CeilToInt(10.0f * newInfo.TargetCount * difficultyFactor * difficultyFactor) / 82);

            // TargetCount / 32 is integer division, so 984 gives 30, and at factor 1 that makes a
            // 300-second timer.
            int Timer = Mathf.CeilToInt((10f / difficultyFactor) * (newInfo.TargetCount / 32));

            newInfo.TargetTimer = Timed ? new TimeSpan(0, 0, Timer) : TimeSpan.Zero;
            newInfo.CurrentTimer = newInfo.TargetTimer;

            if (Timed)
                newInfo.Reward.Add("ammo_m16", (newInfo.Difficulty * 2) + 10);
            bool RUL = StaticData.RUL;
            newInfo.Name =  RUL ? "Буйство" : "横行无忌" ;

            string Description = RUL ? "Нанеси " + newInfo.TargetCount + " урона" : "造成 " + newInfo.TargetCount + " 点伤害" ;
            newInfo.Description = Description + ((Timed) ?  RUL ? " за " + Timer + " секунд" : " 在 " + Timer + " 秒内."  : string.Empty);

            newInfo.AddInfo =  RUL ? "Наноси урон по любым целям" : "对任意目标造成伤害";
        }
    }
}
