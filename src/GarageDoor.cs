/*
 * Moves doorObj between the poses of doorClosed and doorOpened in a coroutine, covering position,
 * rotation and scale. OpenDoor and CloseDoor ignore calls already heading the same way. Otherwise
 * they fire the matching start callback, stop any running movement and start MoveDoor, which reads
 * the direction from state. MoveDoor shortens its duration by how far the door has already moved,
 * so reversing mid-way takes only the remaining share of doorTime.
 */
using System.Collections;
using UnityEngine;

public class GarageDoor : MonoBehaviour
{
    /// <summary>
    /// False while the door is Opening; true only after the movement has finished.
    /// </summary>
    public bool isOpen { get { return state == State.Open; } }

    public float doorTime = 5F;
    [SerializeField] Transform doorObj, doorClosed, doorOpened;
    [SerializeField] AnimationCurve doorCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public System.Action OnOpenStart, OnOpenEnd;
    public System.Action OnCloseStart, OnCloseEnd;

    Coroutine DoorMovement;


    enum State { Close, Closing, Open, Opening }
    State state = State.Close;

    [ContextMenu("OpenDoor")]
    public void OpenDoor()
    {
        if (state == GarageDoor.State.Open || state == GarageDoor.State.Opening)
            return;

        state = GarageDoor.State.Opening;
        if (OnOpenStart != null) OnOpenStart();

        if (DoorMovement != null)
            this.StopCoroutine(DoorMovement);
        DoorMovement = this.StartCoroutine( MoveDoor() );
    }

    [ContextMenu("CloseDoor")]
    public void CloseDoor()
    {
        if (state == GarageDoor.State.Close || state == GarageDoor.State.Closing)
            return;

        state = GarageDoor.State.Closing;
        if (OnCloseStart != null) OnCloseStart();

        if (DoorMovement != null)
            this.StopCoroutine(DoorMovement);

        // Unity cannot start a coroutine on an inactive object, so in that case the door stays in
        // Closing without moving.
        if (this.gameObject.activeInHierarchy)
            DoorMovement = this.StartCoroutine(MoveDoor());
    }


    IEnumerator MoveDoor()
    {
        bool open = state == State.Opening;

        Vector3 starPosition = doorObj.position, starScale = doorObj.localScale;
        Quaternion startRotation = doorObj.rotation;

        Vector3 doorPosition = (!open) ? doorClosed.position : doorOpened.position;
        Vector3 doorScale = (!open) ? doorClosed.localScale : doorOpened.localScale;
        Quaternion doorRotation = (!open) ? doorClosed.rotation : doorOpened.rotation;

        // Any part of the pose that is already at its target is left untouched during the
        // movement.
        bool shiftTo = (doorObj.position != doorPosition);
        bool rotateTo = (doorObj.rotation != doorRotation);
        bool scaleTo = (doorObj.localScale != doorScale);

        float count = 0F;
        // Progress is the lower of the position and scale fractions, capped at 1. Example:
        // doorTime 5 with the door halfway gives 5 - 5 × 0.5 = 2.5 seconds. When neither position
        // nor scale differs, progress is 1, the loop is skipped and the door snaps into place.
        float maxCount = doorTime - doorTime *
                        ((open) ?
                        Mathf.Min(
                        (shiftTo) ? this.InverseLerp(doorClosed.position, doorOpened.position, doorObj.position) : 1F,
                        1F,
                        (scaleTo) ? this.InverseLerp(doorClosed.localScale, doorOpened.localScale, doorObj.localScale) : 1F,
                        1F)
                        :
                        Mathf.Min(
                        (shiftTo) ? this.InverseLerp(doorOpened.position, doorClosed.position, doorObj.position) : 1F,
                        1F,
                        (scaleTo) ? this.InverseLerp(doorOpened.localScale, doorClosed.localScale, doorObj.localScale) : 1F,
                        1F)
                        );

        while (count < maxCount)
        {
            count += TimeManager.TimeDeltaTime;

            if (shiftTo)
                doorObj.position = Vector3.Lerp(starPosition, doorPosition, doorCurve.Evaluate(count / maxCount));
            if (rotateTo)
                doorObj.rotation = Quaternion.Lerp(startRotation, doorRotation, doorCurve.Evaluate(count / maxCount));
            if (scaleTo)
                doorObj.localScale = Vector3.Lerp(starScale, doorScale, doorCurve.Evaluate(count / maxCount));

            yield return null;
        }

        // Snaps to the exact target, because count can pass maxCount on the last frame.
        doorObj.position = doorPosition;
        doorObj.rotation = doorRotation;
        doorObj.localScale = doorScale;

        state = (!open) ? GarageDoor.State.Close : GarageDoor.State.Open;
        yield break;
    }


    /// <summary>
    /// Projects value onto the line from a to b, unclamped: a gives 0, b gives 1, and a = b returns
    /// 0. Example: a (0,0,0), b (0,2,0) and value (0,1,0) give 2 / 4 = 0.5.
    /// </summary>
    float InverseLerp(Vector3 a, Vector3 b, Vector3 value)
    {
        b.x -= a.x;
        b.y -= a.y;
        b.z -= a.z;
        value.x -= a.x;
        value.y -= a.y;
        value.z -= a.z;
        float sqrLength = b.x * b.x + b.y * b.y + b.z * b.z;
        return (sqrLength != 0) ? (value.x * b.x + value.y * b.y + value.z * b.z) / sqrLength : 0F;
    }
}
