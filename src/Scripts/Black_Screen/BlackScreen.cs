using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BlackScreen : MonoBehaviour
{
    private Action CallBack;
    public static BlackScreen Instance;
    public Image Image;
    Color defColor;
    YieldInstruction yi2 = new WaitForEndOfFrame();
    float _timerN;
    Coroutine current;
    int stN;

    private void Awake()
    {
        Instance = this;
        defColor = Image.color;
        Image.enabled = false;
    }

    void OnBegin()
    {

    }

    void OnEnd()
    {
        if (DestroyedVehiclePool.I != null)
        {
            DestroyedVehiclePool.I.Clear();

        }
    }

    IEnumerator SetBlackScreen()
    {
        OnBegin();
        Image.enabled = true;
        Color a = defColor;
        a.a = 0;
        Image.color = a;
        Image.enabled = true;
        float t = 1 / _timerN;
        while (a.a < 1)
        {
            a.a += t * TimeManager.TimeDeltaTime;
            Image.color = a;
            yield return yi2;
        }
        Default();
    }
    IEnumerator UnSetBlackScreen()
    {
        OnBegin();
        Image.enabled = true;
        Color a = defColor;
        Image.color = a;
        float t = 1 / _timerN;
        while (a.a > 0)
        {
            a.a -= t * TimeManager.TimeDeltaTime;
            Image.color = a;
            yield return yi2;
        }
        Default();
    }
    IEnumerator ShowAndHideBlackScreen()
    {
        OnBegin();
        Color a = defColor;
        a.a = 0;
        Image.color = a;
        Image.enabled = true;
        float t1 = _timerN * 0.5f;
        float t = 1 / t1;
        while (a.a < 1)
        {
            a.a += t * TimeManager.TimeDeltaTime;

            Image.color = a;
            yield return yi2;
        }
        a.a = 1;
        Image.color = a;
        stN = 2;
        while (a.a > 0)
        {
            a.a -= t * TimeManager.TimeDeltaTime;

            Image.color = a;
            yield return yi2;
        }
        Default();
    }

    void Default()
    {
        if (current != null)
        {
            StopCoroutine(current);
        }
        Image.enabled = stN == 1;
        if (stN == 1) Image.color = defColor;
        stN = 0;
        OnEnd();
        if (CallBack != null)
            CallBack();
    }

    void PlayState(int newState, float time, bool force, IEnumerator cor, Action act)
    {
        if (force && stN != 0)
            Default();
        if (stN == 0)
        {
            CallBack = act;
            stN = newState;
            if (time > 0)
            {
                _timerN = time;
                current = StartCoroutine(cor);
            }
            else
            {
                Default();
            }
        }
    }

    public void Show(float time = -1, Action action = null, bool forceOffLast = false)
    {
        PlayState(1, time, forceOffLast, SetBlackScreen(), action);
    }

    public void Hide(float time = -1, Action action = null, bool forceOffLast = false)
    {
        PlayState(2, time, forceOffLast, UnSetBlackScreen(), action);
    }

    public void ShowAndHide(float time, Action action = null, bool forceOffLast = false)
    {
        PlayState(1, time, forceOffLast, ShowAndHideBlackScreen(), action);
    }

}
