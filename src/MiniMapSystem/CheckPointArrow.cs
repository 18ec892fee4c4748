/*
 * Keeps one pooled UI arrow per registered world target and repositions every arrow in each
 * LateUpdate. While the target's projected point is inside the screen and in front of the camera,
 * its arrow sits just above the target; otherwise the arrow sits near screen centre, turned toward
 * the target. Arrows are taken from and returned to the MiniPullCheckArrow on the same object, and
 * nodes whose target or arrow is gone are dropped. A pause event hides or shows the arrows in use.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MiniPullCheckArrow))]
public class CheckPointArrow : MonoBehaviour
{
    public static CheckPointArrow Instance;

    public Camera ViewCam;

    NodeCheckPointArrow node;
    Vector3 relPos;
    Vector3 dirLocal;

    MiniPullCheckArrow pullArrow;

    List<NodeCheckPointArrow> targets = new List<NodeCheckPointArrow>();

    public void AddTarget(Transform target)
    {
		targets.Add(new NodeCheckPointArrow() { Target = target, Obj = pullArrow.Get(), Offset = TransEx.V3Zero } );
    }

	public void AddTarget(Transform target, Vector3 offset)
	{
		targets.Add(new NodeCheckPointArrow() { Target  = target, Obj = pullArrow.Get(), Offset = offset } );
	}

    /// <summary>
    /// Removes every node for this target; i-- keeps the index on the node that slid into the freed
    /// slot.
    /// </summary>
    public void Remove(Transform target)
    {
        for (int i = 0; i < targets.Count; i++)
        {
            node = targets[i];
            if (node.Target == target)
            {
                pullArrow.Return(node.Obj);
                targets.Remove(node);
                i--;
            }
        }
    }

    public void InActive()
    {
        pullArrow.ActivityUsedArrows(false);
    }
    public void Active()
    {
        pullArrow.ActivityUsedArrows(true);
    }

    public void Clear()
    {
        targets.Clear();
        pullArrow.ClearAll();
    }

    class NodeCheckPointArrow
    {
        public Transform Target;
        public RectTransform Obj;
        public Vector3 Offset;
    }

    #region Unity Methods
    void Awake()
    {
        Instance = this;
        pullArrow = GetComponent<MiniPullCheckArrow>();
    }

    void Start()
    {
        UIPausePanel.I.Activity += OnActivityPause;
    }

    /// <summary>
    /// A true status hides the arrows in use, and false shows them again.
    /// </summary>
    void OnActivityPause(int id, bool status)
    {
        if (status)
            InActive();
        else
            Active();
    }

    /// <summary>
    /// Runs after all Update calls, so the arrows use the positions targets ended up at this frame.
    /// </summary>
    void LateUpdate()
    {
        if(ViewCam != null && ViewCam.isActiveAndEnabled)
			ArrowPositioning();
    }
    #endregion

    void ArrowPositioning()
    {
        Transform camTf = ViewCam.transform;
        Vector3 camPos = camTf.position;
        for (int i = 0; i < targets.Count; i++)
        {
            node = targets[i];
            if (node.Target != null && node.Obj != null)
            {
                relPos = ViewCam.WorldToScreenPoint(node.Target.position + node.Offset);
                // A point behind the camera has z <= 0 and takes the off-screen branch even when
                // its x and y fall inside the screen.
                if (relPos.x < Screen.width && relPos.x > 0 && relPos.y < Screen.height && relPos.y > 0 && relPos.z > 0)
                {
                    // Sits half the arrow's height above the target, with x kept 25 px from each
                    // edge, and is rotated 180 degrees about z so its up axis points down.
                    node.Obj.position = new Vector2(Mathf.Clamp(relPos.x, 25, Screen.width - 25), relPos.y + node.Obj.sizeDelta.y / 2);
                    node.Obj.rotation = Quaternion.Euler(0.0f, 0.0f, 180);
                }
                else
                {
                    relPos = camTf.InverseTransformDirection(node.Target.position - camPos);
                    dirLocal = new Vector3(Screen.width / 2f, Screen.height / 2f, 0.0f) + node.Obj.up * 500f;
                    // In camera space the target's x and y give its direction on screen, and
                    // LookRotation turns the arrow's up axis toward that direction.
                    node.Obj.rotation = Quaternion.LookRotation(Vector3.forward, relPos);
                    node.Obj.position = new Vector2(Mathf.Clamp(dirLocal.x, 50, Screen.width - 50), Mathf.Clamp(dirLocal.y, 50, Screen.height - 50));
                }
            }
            else
            {
                if (node.Obj != null)
                    pullArrow.Return(node.Obj);
                targets.RemoveAt(i); i--;
            }
        }
    }
}
