/*
 * Mutable container for a movement step's direction, position, rotations and animation values.
 */
using UnityEngine;

public class MoveInfo
{
    public Vector3 Direction;
    public Vector3 DeltaMove;
    public Vector3 CurPos;
    public Quaternion PrevRotate, CurRotate, FutureRotate;
    public bool Jump;
    public MovementType TypeMove;
    public float DampAnim;
}
