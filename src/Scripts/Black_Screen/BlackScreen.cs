/*
 * Fades a full-screen Image in, out, or in and then out over a given time. A coroutine steps the
 * alpha by TimeManager.TimeDeltaTime at the end of each frame. The state field (0 idle, 1 showing,
 * 2 hiding) blocks a new fade while one runs unless forced. Default ends any fade, leaves the
 * image on only after a show, clears the destroyed-vehicle pool and then runs the caller's
 * callback.
 */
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
    YieldInstruction waitFrame = new WaitForEndOfFrame();
    float duration;
    Coroutine current;
    int state;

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
        // Example: duration 0.5 gives speed 2, so alpha reaches 1 after about half a second of
        // TimeManager time.
        float speed = 1 / duration;
        while (color.a < 1)
        {
            color.a += speed * TimeManager.TimeDeltaTime;
            Image.color = color;
            yield return waitFrame;
        }
        Default();
    }
    IEnumerator UnSetBlackScreen()
    {
        OnBegin();
        Image.enabled = true;
        Color color = defColor;
        Image.color = color;
        float speed = 1 / duration;
        while (color.a > 0)
        {
            color.a -= speed * TimeManager.TimeDeltaTime;
            Image.color = color;
            yield return waitFrame;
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
        float halfDuration = duration * 0.5f;
        float speed = 1 / halfDuration;
        while (color.a < 1)
        {
            color.a += speed * TimeManager.TimeDeltaTime;

            Image.color = color;
            yield return waitFrame;
        }
        color.a = 1;
        Image.color = color;
        // Switching to state 2 halfway means Default, if it runs from here on, turns the image off
        // instead of leaving it black.
        state = 2;
        while (color.a > 0)
        {
            color.a -= speed * TimeManager.TimeDeltaTime;

            Image.color = color;
            yield return waitFrame;
        }
        Default();
    }

    void Default()
    {
        if (current != null)
        {
            StopCoroutine(current);
        }
        // Only a finished show keeps the image on, at its default color; a hide or a show-and-hide
        // leaves it off.
        Image.enabled = state == 1;
        if (state == 1) Image.color = defColor;
        state = 0;
        OnEnd();
        if (CallBack != null)
            CallBack();
    }

    void PlayState(int newState, float time, bool force, IEnumerator cor, Action act)
    {
        // Without force, a call made while a fade runs is dropped and its callback is never
        // called.
        if (force && state != 0)
            Default();
        if (state == 0)
        {
            CallBack = act;
            state = newState;
            if (time > 0)
            {
                duration = time;
                current = StartCoroutine(cor);
            }
            else
            {
                // Zero or negative time applies the end state at once and runs the callback right
                // away.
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
