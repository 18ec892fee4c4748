using UnityEngine;

public class CoverPoint : MonoBehaviour
{
    public CoverType type;
    // where the hallway camera flies when the player takes this point
    public Transform CameraPointTransform;
    public CoverPoint LeftNode, RightNode;
    // shown while the point is free to be taken
    public GameObject Highlight;
    // an enemy's point is not free until he dies
    public bool IsFree = true;

    public Transform selfTransform { get { return transform; } }

    public CoverType GetCoverType()
    {
        return type;
    }

    public void SetFreePoint()
    {
        IsFree = true;
        if (Highlight) Highlight.SetActive(true);
    }

    public void DeactivateHighlight()
    {
        if (Highlight) Highlight.SetActive(false);
    }
}
