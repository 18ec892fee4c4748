/*
 * Maps a dictionary of BonusContainer onto fixed arrays of BonusPanel slots, in dictionary
 * enumeration order. InMoment bonuses fill QuickBonusesContainers and ByTime bonuses fill
 * TimeBonusesContainers. SetAllBonuses configures the slots and subscribes them to each bonus's
 * time events. CheckBonuses later walks the same order to refresh the ad button of inactive
 * bonuses. Both methods must see the same dictionary contents, or slot i no longer matches the
 * i-th bonus of its kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class UIBonusesPanel : PanelElementUI
{
    [Header("Containers")]

    public BonusPanel[] QuickBonusesContainers;

    public BonusPanel[] TimeBonusesContainers;

    [Header("Panel and button")]

    public GameObject BonusesMainPanel;

    [Header("Images for bonus containers")]

    public BonusImages[] BonusImagesDictionary;




    /// <summary>
    /// Opens the panel only when state is false.
    /// </summary>
    public void OnClickPlusButton(int id, bool state)
    {
        if (state)
            return;

        Active(true);
    }

    public void OnClickCancelButton()
    {
        Active(false);
    }

    public void CheckBonuses(Dictionary<int, BonusContainer> bonuses)
    {
        // Unlike SetAllBonuses, this method accepts a null or empty dictionary and changes
        // nothing.
        if (bonuses == null || bonuses.Count == 0)
            return;

        int quickCountCont = QuickBonusesContainers.Length;
        int timeCountCont = TimeBonusesContainers.Length;
        int currentQuickCont = 0;
        int currentTimeCont = 0;

        foreach (BonusContainer currentBon in bonuses.Values)
        {
            switch (currentBon.bonusType)
            {
                case BonusType.InMoment:
                    if (currentQuickCont < quickCountCont)
                    {
                        // Bonuses still running keep their button as it is; only inactive bonuses
                        // recheck whether an ad is available.
                        if (!currentBon.CheckAvailable())
                            QuickBonusesContainers[currentQuickCont].CheckIfAdNoLoaded();
                        currentQuickCont++;
                    }
                    break;
                case BonusType.ByTime:
                    if (currentTimeCont < timeCountCont)
                    {
                        if (!currentBon.CheckAvailable())
                            TimeBonusesContainers[currentTimeCont].CheckIfAdNoLoaded();
                        currentTimeCont++;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Example with one quick slot and two time slots: InMoment A, ByTime B and InMoment C put A in
    /// quick slot 0 and B in time slot 0. C is skipped because no quick slot is left, and time slot
    /// 1 is hidden. Bonus types other than InMoment and ByTime are skipped, and bonuses must not be
    /// null.
    /// </summary>
    public void SetAllBonuses(Dictionary<int, BonusContainer> bonuses)
    {
        int quickCountCont = QuickBonusesContainers.Length;
        int timeCountCont = TimeBonusesContainers.Length;
        int currentQuickCont = 0;
        int currentTimeCont = 0;

        if (bonuses.Count > 0)        
            foreach (BonusContainer currentBon in bonuses.Values)
            {
                switch (currentBon.bonusType)
                {
                    case BonusType.InMoment:
                        if (currentQuickCont < quickCountCont)
                        {
                            QuickBonusesContainers[currentQuickCont].Active(true);
                            QuickBonusesContainers[currentQuickCont].SetPanel(currentBon.Name, currentBon.Numbers, GetBonusImageByType(currentBon.Type), currentBon.mainTime, currentBon.ActivateBonus);
                            // Handlers are only added here; this class never removes them.
                            currentBon.GetBothTimeEvent += QuickBonusesContainers[currentQuickCont].SetTimeSlider;
                            currentBon.TimeIsOutEvent += QuickBonusesContainers[currentQuickCont].SetStartCondition;
                            currentQuickCont++;
                        }
                        break;
                    case BonusType.ByTime:
                        if (currentTimeCont < timeCountCont)
                        {
                            TimeBonusesContainers[currentTimeCont].Active(true);
                            // Time slots pass 0 as the count, so BonusPanel leaves their number
                            // text blank.
                            TimeBonusesContainers[currentTimeCont].SetPanel(currentBon.Name, 0, GetBonusImageByType(currentBon.Type), currentBon.mainTime, currentBon.ActivateBonus);
                            currentBon.GetBothTimeEvent += TimeBonusesContainers[currentTimeCont].SetTimeSlider;
                            currentBon.TimeIsOutEvent += TimeBonusesContainers[currentTimeCont].SetStartCondition;
                            currentTimeCont++;
                        }
                        break;
                }
            }

        if (currentQuickCont < quickCountCont)
            for (int i = currentQuickCont; i < quickCountCont; i++)
                QuickBonusesContainers[i].Active(false);

        if (currentTimeCont < timeCountCont)
            for (int i = currentTimeCont; i < timeCountCont; i++)
                TimeBonusesContainers[i].Active(false);
    }


    /// <summary>
    /// Returns the first sprite whose Type matches, or null when none does.
    /// </summary>
    Sprite GetBonusImageByType(GiftType gt)
    {
        for (int i = 0; i < BonusImagesDictionary.Length; i++)
            if (BonusImagesDictionary[i].Type == gt) return BonusImagesDictionary[i].GiftSprite;
        return null;
    }
}
