using Advertising;
using UnityEngine;

public class TutorialAnalytics : MonoBehaviour
{
    #region Parameters
    private int RewardVideo = 0;
    #endregion

    /// <summary>
    /// TutorialHandler, TutorialCoverSystem and TutorialMissionController must exist by Start. Most
    /// handlers unsubscribe themselves, so each of those events is reported once.
    /// </summary>
    private void Start()
    {
        // Выбор цели, цель выбрана или нет
        // нажатие кнопки, цель выбрана или нет
        // удерживал кнопку более 1.5 сек - цель выбрана или нет

        TutorialHandler.I.OnLooktutorialStart += Event_LookTutorial_Begin;
        TutorialHandler.I.OnLooktutorialComplete += Event_LookTutorial_End;
        TutorialHandler.I.OnMovetutorialComplete += Event_OnMovetutorial_End;
        TutorialHandler.I.OnCombatTutorial += Event_CombatTutorial_End;
        TutorialHandler.I.OnTargetTutComplete += Event_TargetTutComplete_End; //прицелы
        TutorialHandler.I.OnMoveTutComplete += Event_OnMoveTutComplete_End;
        TutorialHandler.I.OnEventFirstMoveInCoverSystem += Event_EventFirstMoveInCoverSystem_End;
        TutorialHandler.I.OnEndPart2Tutorial += Event_EndPart2Tutorial_End;
        TutorialCoverSystem.I.KillOneCop += Event_OnKillOneCop_End;
        TutorialCoverSystem.I.KillTwoCop += Event_OnKillTwoCop_End;
        TutorialMissionController.Instance.eDoor += Event_Door_End;
        TutorialMissionController.Instance.ePart2 += Event_Part2_Begin;
        TutorialMissionController.Instance.eLevelEnd += Event_Level_End;
        TutorialMissionController.Instance.eSkipLevel += Event_SkipLevel_End;

        // Starts the clock that Event_TimeToCompleteLevel reads at the end of the level.
        TestTimeThisMission.SetTime();
    }

    void Event_LookTutorial_Begin()
    {
        TutorialHandler.I.OnLooktutorialStart -= Event_LookTutorial_Begin;
        // Analytics only, with no ad. Promo is skipped when there is no GameController.
        UserAnalytics.PushMessageSent("Событие на сцене tutorial: обучение поворота камеры началось");

        if (GameController.Instance != null)
            GameController.Instance.Promo();
    }

    void Event_LookTutorial_End()
    {
        TutorialHandler.I.OnLooktutorialComplete -= Event_LookTutorial_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: обучение поворота камеры завершено", false, false, true);
    }

    void Event_OnMovetutorial_End()
    {
        TutorialHandler.I.OnMovetutorialComplete -= Event_OnMovetutorial_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: обучение движению завершено", false, false, true);
    }

    void Event_CombatTutorial_End()
    {
        TutorialHandler.I.OnCombatTutorial -= Event_CombatTutorial_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: дошел до обучения стрельбе с укрытиями", false, false, true);
    }

    void Event_TargetTutComplete_End()
    {
        TutorialHandler.I.OnTargetTutComplete -= Event_TargetTutComplete_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: обучение прицеливанию завершено", false, false, true);
    }

    void Event_OnMoveTutComplete_End()
    {
        TutorialHandler.I.OnMoveTutComplete -= Event_OnMoveTutComplete_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: обучение укрытиям завершено", false, false, true);

        // event_clickButtonFire +
        // выбор цели +

        TutorialCoverSystem.I.ClickChooseCop += Event_ClickChooseCop;
        TutorialCoverSystem.I.ClickButtonFire += Event_ClickButtonFire;
        TutorialCoverSystem.I.PlayerBeginShoot += Event_PlayerBeginShoot;
        TutorialCoverSystem.I.HoldButtonFire += Event_HoldButtonFire;
        // A second KillTwoCop handler. It calls Event_ClickButtonFire directly, so it still
        // reports after Event_OnKillTwoCop_End has removed that subscription.
        TutorialCoverSystem.I.KillTwoCop += Event_TESTOnKillTwoCop_End;
        // Shot tracking is on only between the end of the cover lesson and the second kill, and is
        // switched off in Event_OnKillTwoCop_End.
        TutorialCoverSystem.I.TrackShootEvents = true;
    }

    // выбор цели
    void Event_ClickChooseCop(bool targ)
    {
        // These shooting handlers do not unsubscribe themselves, so they report every time until
        // the second cop dies.
        ShowAdWithAnalytics("Событие на сцене tutorial:(перед вторым копом) выбор цели, цель выбрана " + targ, false, false, true);
    }

    // событие кнопки стрельбы вместе с выбором цели
    void Event_ClickButtonFire(bool state, bool targ)
    {
        ShowAdWithAnalytics("Событие на сцене tutorial:(перед вторым копом) нажатие кнопки стрельбы " + state + ", цель выбрана " + targ, false, false, true);
    }

    // игрок начал стрелять
    void Event_PlayerBeginShoot()
    {
        ShowAdWithAnalytics("Событие на сцене tutorial:(перед вторым копом) персонаж начал стрелять", false, false, true);
    }

    void Event_HoldButtonFire(bool targ)
    {
        ShowAdWithAnalytics("Событие на сцене tutorial:(перед вторым копом) пользователь удерживал кнопку стрельбы дольше 1.5 сек, цель выбрана " + targ, false, false, true);
    }

    void Event_TESTOnKillTwoCop_End()
    {
        TutorialCoverSystem.I.KillTwoCop -= Event_TESTOnKillTwoCop_End;
        if (TutorialCoverSystem.I.pressed == true)
            Event_ClickButtonFire(false, true);
    }

    void Event_EventFirstMoveInCoverSystem_End()
    {
        TutorialHandler.I.OnEventFirstMoveInCoverSystem -= Event_EventFirstMoveInCoverSystem_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: перебежал от одной машины к другой", false, false, true);
    }

    void Event_EndPart2Tutorial_End()
    {
        TutorialHandler.I.OnEndPart2Tutorial -= Event_EndPart2Tutorial_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: убил всех копов на парковке", false, false, true);
    }

    void Event_OnKillOneCop_End()
    {
        TutorialCoverSystem.I.KillOneCop -= Event_OnKillOneCop_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: обучение стрельбе - убит первый коп", false, false, true);
    }

    void Event_OnKillTwoCop_End()
    {
        TutorialCoverSystem.I.KillTwoCop -= Event_OnKillTwoCop_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: обучение стрельбе завершено - убит второй коп", false, false, true);

        // убираем event
        // нажатие кнопки
        //выбор цели
        TutorialCoverSystem.I.ClickChooseCop -= Event_ClickChooseCop;
        // Removes the shooting handlers added in Event_OnMoveTutComplete_End.
        TutorialCoverSystem.I.ClickButtonFire -= Event_ClickButtonFire;
        TutorialCoverSystem.I.PlayerBeginShoot -= Event_PlayerBeginShoot;
        TutorialCoverSystem.I.HoldButtonFire -= Event_HoldButtonFire;

        TutorialCoverSystem.I.TrackShootEvents = false;
    }

    void Event_Door_End()
    {
        TutorialMissionController.Instance.eDoor -= Event_Door_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: зашел в дверь", false, false, true);
    }

    void Event_Part2_Begin()
    {
        TutorialMissionController.Instance.ePart2 -= Event_Part2_Begin;
        // This and the skip event are the only tutorial events that try to show an ad.
        ShowAdWithAnalytics("Событие на сцене tutorial: дошел до сцены на парковке", true, true, true);
    }

    void Event_Level_End()
    {
        TutorialMissionController.Instance.eLevelEnd -= Event_Level_End;
        Event_TimeToCompleteLevel();
        ShowAdWithAnalytics("Событие на сцене tutorial: переход на game сцену", false, false, true);
    }

    // < 100 - (читер)
    // 100-150сек
    // 150-200 сек
    // 200-300 сек
    // > 300 сек
    void Event_TimeToCompleteLevel()
    {
        // Sorts the elapsed time into buckets. A time of exactly 100 matches none of them and
        // sends nothing.
        float deltaTime = TestTimeThisMission.GetdDeltaTime();

        if (deltaTime < 100)
            ShowAdWithAnalytics("Событие на сцене tutorial: сцена пройдена меньше, чем за 100 секунд(читер)", false, false, true);

        if (deltaTime > 100 && deltaTime <= 150)
            ShowAdWithAnalytics("Событие на сцене tutorial: сцена пройдена за 100-150 секунд", false, false, true);

        if (deltaTime > 150 && deltaTime <= 200)
            ShowAdWithAnalytics("Событие на сцене tutorial: сцена пройдена за 150-200 секунд", false, false, true);

        if (deltaTime > 200 && deltaTime <= 300)
            ShowAdWithAnalytics("Событие на сцене tutorial: сцена пройдена за 200-300 секунд", false, false, true);

        if (deltaTime > 300)
            ShowAdWithAnalytics("Событие на сцене tutorial: сцена пройдена больше, чем за 300 секунд", false, false, true);
    }

    void Event_SkipLevel_End()
    {
        TutorialMissionController.Instance.eSkipLevel -= Event_SkipLevel_End;
        ShowAdWithAnalytics("Событие на сцене tutorial: пропустил сцену", true, true, true);
    }

    public void ShowAdWithAnalytics(string eventName, bool isReward, bool isInter, bool analyticsEvent)
    {
        if (analyticsEvent)
        {
            // шлем событие в аналитику 
            UserAnalytics.PushMessageSent(eventName);
        }

        // событие с рекламой 
        if (!isReward && !isInter)
            return;

        // Captured by the callbacks below, which run when the ad reports back.
        string eventSend = "AD : { " + eventName + " } : ";
        if (isReward)
        {
            // The rewarded video is tried first. If it returns false and isInter is set, an
            // interstitial is tried instead. If neither is allowed or shown, "Nothing" is logged,
            // except that a refused reward with isInter false logs nothing. RewardVideo counts
            // rewarded callbacks.
            if (!AdCernel.ShowRewardVideoWithCallback(delegate () { RewardVideo++; UserAnalytics.PushMessageSent(eventSend + "RewardedVideo"); }))
                if (isInter)
                    if (!AdCernel.ShowInterstitialWithCallback(delegate () { UserAnalytics.PushMessageSent(eventSend + "Interstitial"); }))
                        UserAnalytics.PushMessageSent(eventSend + "Nothing");
        }
        else
        if (!AdCernel.ShowInterstitialWithCallback(delegate () { UserAnalytics.PushMessageSent(eventSend + "Interstitial"); }))
            UserAnalytics.PushMessageSent(eventSend + "Nothing");
    }
}
