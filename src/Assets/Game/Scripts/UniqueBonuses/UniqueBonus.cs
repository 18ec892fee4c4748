/*
 * Pairs a bonus GameObject with end-of-bonus listeners; EndBonusActivate notifies them and always
 * passes BonusType.ByTime.
 */
using UnityEngine;
using UnityEngine.Events;

public class UniqueBonus
{
    private UnityAction<BonusType> endBonusEvent;

    public GameObject BonusObject;

    public UniqueBonus(GameObject obj)
    {
        BonusObject = obj;
    }

    /// <summary>
    /// A null callback leaves the listener list empty until something subscribes through
    /// EndBonusEvent.
    /// </summary>
    public UniqueBonus(GameObject obj, UnityAction<BonusType> callback)
    {
        BonusObject = obj;
        if (callback != null)
            endBonusEvent = callback;
    }

    public event UnityAction<BonusType> EndBonusEvent
    {
        add
        {
            endBonusEvent += value;
        }
        remove
        {
            endBonusEvent -= value;
        }
    }

    public void EndBonusActivate()
    {
        if (endBonusEvent != null) endBonusEvent(BonusType.ByTime);
    }
}
