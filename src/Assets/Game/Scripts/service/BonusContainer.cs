/*
 * Holds one bonus's name, kind, count and countdown. ActivateBonus runs the constructor callback
 * and then SetResetTime, which marks the bonus active and zeroes the time. Each CheckState call
 * then advances CurrentTime by one while the bonus is active. The setter clamps to mainTime and
 * reports (current, main) to listeners; on reaching mainTime it raises TimeIsOutEvent and
 * deactivates. SetTime must set mainTime before counting starts.
 */
using System;
using UnityEngine;
using UnityEngine.Events;



public class BonusContainer
{
    #region basic variables

    public string Name;

    public int Numbers = 1;

    public int mainTime;

    public GiftType Type;

    public BonusType bonusType;

    private bool isActive;

    private int currentTime;

    #endregion

    #region events   

    private UnityAction<BonusType> timeIsOutEvent;

    private UnityAction<int, int> getBothTimeEvent;

    private UnityAction bonusCallback;

    public event UnityAction<BonusType> TimeIsOutEvent
    {
        add
        {
            timeIsOutEvent += value;
        }
        remove
        {
            timeIsOutEvent -= value;
        }
    }

    public event UnityAction<int, int> GetBothTimeEvent
    {
        add
        {
            getBothTimeEvent += value;
        }
        remove
        {
            getBothTimeEvent -= value;
        }
    }

    public event UnityAction BonusCallback
    {
        add
        {
            bonusCallback += value;
        }
        remove
        {
            bonusCallback -= value;
        }
    }

    #endregion

    public BonusContainer(string name, GiftType type, BonusType bType, int nums = 0, UnityAction callback = null)
    {
        Name = name;
        Type = type;
        bonusType = bType;
        Numbers = nums;
        this.mainTime = currentTime = 0;
        // SetResetTime is subscribed only when a callback is given, and after it, so the callback
        // runs first; without a callback, ActivateBonus does nothing.
        if (callback != null)
        {
            bonusCallback += callback;
            bonusCallback += SetResetTime;
        }
    }

    public void ActivateBonus()
    {
        if (bonusCallback != null)
            bonusCallback();
    }

    #region useful functions

    public int CurrentTime
    {
        get { return currentTime; }
        set
        {
            currentTime = Mathf.Clamp(value, 0, mainTime);
            if (getBothTimeEvent != null) getBothTimeEvent(currentTime, mainTime);
            // With mainTime 3, three CheckState calls give 1, 2 and 3, and the third ends the
            // bonus and reports (3, 3) twice. With mainTime 0, any write ends it at once.
            if (currentTime >= mainTime)
            {
                if (timeIsOutEvent != null) timeIsOutEvent(bonusType);
                isActive = false;
                currentTime = mainTime;
                if (getBothTimeEvent != null) getBothTimeEvent(currentTime, mainTime);
            }
        }
    }

    void SetResetTime()
    {
        isActive = true;
        currentTime = 0;
    }

    public bool CheckAvailable()
    {
        return isActive;
    }

    public void SetTime(int time)
    {
        // InMoment bonuses start at 0; other bonuses start with the counter already at time.
        currentTime = (bonusType == BonusType.InMoment) ? 0 : time;
        mainTime = time;
    }

    public bool CheckState()
    {
        if (isActive)
        {
            CurrentTime++;
            return true;
        }
        return false;
    }

    #endregion
}
