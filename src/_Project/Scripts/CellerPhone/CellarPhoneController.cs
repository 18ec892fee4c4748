using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CellarPhoneController : MonoBehaviour
{
    #region Events
    public static event UnityAction<string> ViewPanel;
    public static event UnityAction AnswerToCallEvent;
    public static event UnityAction RejectCallEvent;
    #endregion

    public static CellarPhoneController I;
    List<Caller> CallersList;
    Caller currentCaller;
    bool hasCaller;
    bool inAction;
    public bool InAction { get { return inAction; } set { } }
    Coroutine BetweenCallsCoroutine;
    YieldInstruction betweenCallsWait;

    void Awake()
    {
        I = this;
        CallersList = new List<Caller>();
        RejectCallEvent += RejectAction;
        AnswerToCallEvent += CallerAction;
    }

    void Start()
    {
        ConditionsController.ConditionDoneEvent += AddCallerToList;
        GlobalEventInGame.PlayerIsDeath += PlayerDeath;
        GlobalEventInGame.PlayerRespawn += RestartQueue;
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        ClearCallers();
        RejectCallEvent -= RejectAction;
        AnswerToCallEvent -= CallerAction;

        ConditionsController.ConditionDoneEvent -= AddCallerToList;
        GlobalEventInGame.PlayerIsDeath -= PlayerDeath;
        GlobalEventInGame.PlayerRespawn -= RestartQueue;
    }
    void OnEnable()
    {
        RestartQueue();
    }
    void OnDisable()
    {
        if (BetweenCallsCoroutine != null) StopCoroutine(BetweenCallsCoroutine);
    }
    void RestartQueue()
    {
        if (CallersList.Count > 0)
        {
            currentCaller = CallersList[0];
            if (!inAction && currentCaller != null)
                BetweenCallsCoroutine = StartCoroutine(PauseBetweenCalls(30f));
        }
    }
    void ClearCallers()
    {
        currentCaller = null;
        CallersList.Clear();
    }


    void PlayerDeath()
    {
        RejectAction();
        if (BetweenCallsCoroutine != null) StopCoroutine(BetweenCallsCoroutine);
    }
        
    #region Action to external events
    public static void RejectCall()
    {
        if (RejectCallEvent != null) RejectCallEvent();
    }

    public static void AnswerToCall()
    {
        if (AnswerToCallEvent != null) AnswerToCallEvent();
    }
    #endregion

    #region Action on events
    void CallerAction()
    {
        if (currentCaller != null)
        {
            if (currentCaller.StartTalkingEvent != null)
                currentCaller.StartTalkingEvent();

            DialogViewer.I.OnDialogWasShown += EndTalking;
            inAction = true;
            UserAnalytics.PushMessageSent("USER_ACTION_EVENTS:{ PhoneCall answer }");
            QuestDialogs.PlayDialog(currentCaller.ID, currentCaller.Part);
        }
    }
    void EndTalking()
    {
        inAction = false;
        DialogViewer.I.OnDialogWasShown -= EndTalking;
        if (currentCaller != null)
        {
            if (currentCaller.EndTalkingEvent != null)
                currentCaller.EndTalkingEvent();

            int index = CallersList.IndexOf(currentCaller);
            if (index != -1)
                CallersList.RemoveAt(index);

            currentCaller = CallersList.Count > 0 ? CallersList[0] : null;
            ResetTimer();
        }
    }
    void RejectAction()
    {
        if (currentCaller != null)
        {
            if (currentCaller.RejectTalkingEvent != null)
                currentCaller.RejectTalkingEvent();

            UserAnalytics.PushMessageSent("USER_ACTION_EVENTS:{ PhoneCall reject }");
            if (CallersList.Count > 1)
            {
                int index = CallersList.IndexOf(currentCaller);

                if (index != -1)
                {
                    CallersList.RemoveAt(index);
                    CallersList.Add(currentCaller);
                }

                currentCaller = CallersList[0];
            }
            ResetTimer();
        }
    }
    void ResetTimer(float resetTime = 30)
    {
        if (currentCaller != null && !inAction)
        {
            if (BetweenCallsCoroutine != null) StopCoroutine(BetweenCallsCoroutine);
            BetweenCallsCoroutine = StartCoroutine(PauseBetweenCalls(resetTime));
        }
    }
    void CallToMobile()
    {
        if (ViewPanel != null && currentCaller != null)
        {
            if (!inAction)
                ViewPanel(currentCaller.NpcName);
            else
                ResetTimer();
        }
    }
    #endregion
    
    IEnumerator PauseBetweenCalls(float time)
    {
        betweenCallsWait = new WaitForSeconds(time);

        hasCaller = true;
        yield return betweenCallsWait;
        CallToMobile();
        hasCaller = false;
    }

    #region UI
    public  void AddCallerToList(Caller caller)
    {
        if (caller != null)
        {
            if (!FindCallerName(caller.NpcName))
            {
                CallersList.Add(caller);
                if (CallersList.Count == 1)
                {
                    currentCaller = CallersList[0];
                    if (!inAction && currentCaller != null)
                    {
                        if (BetweenCallsCoroutine != null) StopCoroutine(BetweenCallsCoroutine);
                        BetweenCallsCoroutine = StartCoroutine(PauseBetweenCalls(5f));
                    }
                }
            }
        }
    }

    // Поиск в общем списке интересующего имени
    bool FindCallerName(string name)
    {
        int count = CallersList.Count;
        for (int i = 0; i < count; i++)
        {
            if (CallersList[i].NpcName.CompareTo(name) == 0)
                return true;
        }

        return false;
    }
    #endregion
}
