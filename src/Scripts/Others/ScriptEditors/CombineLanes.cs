/*
 * Merges lanes by reparenting every child of Lanes[1] onward under Lanes[0]. Each moved object
 * gets "_" and its source lane's name appended to its name. An empty array returns at once.
 */
using UnityEngine;

public class CombineLanes : MonoBehaviour
{
    public Transform[] Lanes;

    public void Combine()
    {
        if (Lanes.Length == 0) return;
        Transform main = Lanes[0];

        for (int i = 1; i < Lanes.Length; i++)
        {
            Transform curChild = Lanes[i];
            Debug.Log(curChild.childCount);
            // The loop walks from the last child down, because SetParent removes the child from
            // curChild and would shift higher indices in a forward loop.
            for (int j = curChild.childCount - 1; j >= 0; j--)
            {
                Debug.Log("AA");
                Object obj = curChild.GetChild(j).gameObject;
                obj.name += "_" + curChild.gameObject.name;
                curChild.GetChild(j).SetParent(main);
            }
        }
    }

    public void CatchEndsLane()
    {
    }
}
