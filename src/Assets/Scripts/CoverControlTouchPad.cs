using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// Touch area of the cover fight: tells a tap from a swipe to the right or left
public class CoverControlTouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public event UnityAction EndTouch;

    bool touching;
    int pointerId;
    Vector2 startPoint, prevPoint;

    void Update()
    {
        if (!touching) return;
        for (int i = 0; i < Input.touchCount; i++)
            if (Input.GetTouch(i).fingerId == pointerId)
                prevPoint = Input.GetTouch(i).position;
    }

    public void OnPointerDown(PointerEventData data)
    {
        touching = true;
        pointerId = data.pointerId;
        startPoint = prevPoint = data.position;
    }

    public void OnPointerUp(PointerEventData data)
    {
        touching = false;
        prevPoint = data.position;
        EndTouch?.Invoke();
        SetDefault();
    }

    // length in tenths of the screen height: 0 = tap (shorter), 1 = swipe right, 2 = swipe left
    public int CheckRelativeSwipeLength(float length)
    {
        Vector2 swipe = prevPoint - startPoint;
        if (swipe.magnitude < length * Screen.height * 0.1f) return 0;
        return swipe.x > 0 ? 1 : 2;
    }

    public Vector2 GetPrevPoint()
    {
        return prevPoint;
    }

    // forget the swipe
    public void SetDefault()
    {
        startPoint = prevPoint;
    }
}
