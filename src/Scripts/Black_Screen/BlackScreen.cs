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
        Color color = defColor;
        color.a = 0;
        Image.color = color;
        Image.enabled = true;
        float speed = 1 / _timerN;
        while (color.a < 1)
        {
            color.a += speed * TimeManager.TimeDeltaTime;
            Image.color = color;
            yield return yi2;
        }
        Default();
    }
    IEnumerator UnSetBlackScreen()
    {
        OnBegin();
        Image.enabled = true;
        Color color = defColor;
        Image.color = color;
        float speed = 1 / _timerN;
        while (color.a > 0)
        {
            color.a -= speed * TimeManager.TimeDeltaTime;
            Image.color = color;
            yield return yi2;
        }
        Default();
    }
    IEnumerator ShowAndHideBlackScreen()
    {
        OnBegin();
        Color color = defColor;
        color.a = 0;
        Image.color = color;
        Image.enabled = true;
        float halfDuration = _timerN * 0.5f;
        float speed = 1 / halfDuration;
        while (color.a < 1)
        {
            color.a += speed * TimeManager.TimeDeltaTime;

            Image.color = color;
            yield return yi2;
        }
        color.a = 1;
        Image.color = color;
        stN = 2;
        while (color.a > 0)
        {
            color.a -= speed * TimeManager.TimeDeltaTime;

            Image.color = color;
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
