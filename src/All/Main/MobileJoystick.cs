/*
 * Turns a finger press on this object into a drag vector. OnPointerDown records the pointer id and
 * start point and raises JoystickLaunched; while pressed, Update finds the touch with that finger
 * id and sets PublicMotion to its offset from the start divided by Radius, capped at length 1.
 * Releasing that pointer, or disabling the object, zeroes PublicMotion and raises JoystickStop
 * once.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// Экранный джойстик движения: палец нажал на область и тянет.
public class MobileJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public static MobileJoystick I;
    public float Radius = 100f; // смещение пальца (px) для полного хода
    [HideInInspector]
    public Vector2 PublicMotion;

    public event Action JoystickLaunched, JoystickStop;

    bool pressed;
    int pointerId;
    Vector2 startPos;

    void Awake()
    {
        I = this;
    }

    void OnDisable()
    {
        StopMotion();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void OnPointerDown(PointerEventData data)
    {
        pressed = true;
        pointerId = data.pointerId;
        startPos = data.position;
        if (JoystickLaunched != null)
            JoystickLaunched();
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (data.pointerId == pointerId)
            StopMotion();
    }

    void Update()
    {
        if (!pressed)
            return;
        for (int i = Input.touchCount - 1; i >= 0; i--)
        {
            Touch t = Input.GetTouch(i);
            if (t.fingerId == pointerId)
            {
                // E.g. with Radius 100, a finger 50 px right of the start gives (0.5, 0), and 300
                // px right gives (3, 0), which is cut to (1, 0).
                PublicMotion = (t.position - startPos) / Radius;
                if (PublicMotion.sqrMagnitude > 1f)
                    PublicMotion = PublicMotion.normalized;
                return;
            }
        }
    }

    void StopMotion()
    {
        if (!pressed)
            return;
        pressed = false;
        PublicMotion = Vector2.zero;
        if (JoystickStop != null)
            JoystickStop();
    }
}
