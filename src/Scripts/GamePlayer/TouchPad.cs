/*
 * Tracks one pointer pressed on the pad. OnPointerDown captures its id and raises StartTouch.
 * Update reads that finger's touch delta each frame and converts pixels to inches. Pointer up or
 * disabling the pad ends the drag and raises EndTouch. Only the touch with the captured id counts,
 * so other fingers don't move the camera.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// Сенсорная область поворота камеры: смещение пальца за кадр.
public class TouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public static TouchPad I;
    // 0 - весь экран (пешком), 1 - уменьшенная область (машина, фиксированное направление)
    public GameObject[] TouchAreas;
    [HideInInspector]
    public Vector2 PublicMotionPoint; // смещение пальца за кадр, в дюймах

    public event Action StartTouch, EndTouch;

    bool dragging;
    int pointerId;

    public bool GetDragging
    {
        get { return dragging; }
    }

    void Awake()
    {
        I = this;
    }

    void OnDisable()
    {
        StopTouch();
    }

    public void Active(bool state)
    {
        gameObject.SetActive(state);
    }

    public void ChangeTouchArea(int id)
    {
        for (int i = TouchAreas.Length - 1; i >= 0; i--)
            TouchAreas[i].SetActive(i == id);
    }

    public void OnPointerDown(PointerEventData data)
    {
        dragging = true;
        pointerId = data.pointerId;
        PublicMotionPoint = Vector2.zero;
        if (StartTouch != null)
            StartTouch();
    }

    public void OnPointerUp(PointerEventData data)
    {
        // Releases of other pointers are ignored.
        if (data.pointerId == pointerId)
            StopTouch();
    }

    void Update()
    {
        if (!dragging)
            return;
        PublicMotionPoint = Vector2.zero;
        for (int i = Input.touchCount - 1; i >= 0; i--)
        {
            Touch t = Input.GetTouch(i);
            if (t.fingerId == pointerId)
                PublicMotionPoint = t.deltaPosition / (Screen.dpi > 0 ? Screen.dpi : 96f);
        }
    }

    void StopTouch()
    {
        // This guard keeps EndTouch from firing twice, for example when the pad is disabled after
        // a release.
        if (!dragging)
            return;
        dragging = false;
        if (EndTouch != null)
            EndTouch();
        PublicMotionPoint = Vector2.zero;
    }
}
