/*
 * Walker controller whose Start sets its AI character's movement type to Walk.
 */
using UnityEngine;

public class npcTestTrash : WalkerController
{   
    void Start () {
        AI.Character.MoveControl.Info.TypeMove = MovementType.Walk;
    }

    public Transform Old;
    public Transform New;

    [ContextMenu("Check")]
    public void Check ()
    {       
    }
}
