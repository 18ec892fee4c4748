using System.Collections.Generic;
using UnityEngine;

public class MultitargetPointer : MonoBehaviour
{
    public static MultitargetPointer I;

    [SerializeField] GameObject prefabArrow;
    /// <summary>
    /// This is compared with the squared distance, so the default 25 shows arrows for targets
    /// closer than 5 units.
    /// </summary>
    [SerializeField] float dist = 25F;
    [SerializeField] List<Transform> targets = new List<Transform>(10);
    [SerializeField] Transform FLCam;

    private Camera FLC;

    private List<Transform> arrows = new List<Transform>(10);
    private List<Vector3> displacement = new List<Vector3>(10);

    public Transform basePos; //вокруг кого оно должно крутиться (обычно "игрок")

    private Renderer[] tempRens;          //дополнительная инфа для алгоритма...
    private float[] tempY;


    void Awake()
    {
        I = this;
    }

    void Start()
    {
        FLC = FLCam.GetComponent<Camera>();

        CheckArrowCount();
        UpdateDisplacement();
    }

    public void AddTarget(Transform targ)
    {
        targets.Add(targ);

        CheckArrowCount();
        UpdateDisplacement();
    }
    public void AddTargets(Transform[] targ)
    {
        targets.AddRange(targ);

        CheckArrowCount();
        UpdateDisplacement();
    }

    /// <summary>
    /// Only this method hands arrows back through Recycle; the removal methods keep them, and
    /// LateUpdate hides the spare ones.
    /// </summary>
    public void ClearTargets()
    {
        targets.Clear();
        foreach (Transform trans in arrows)
            trans.Recycle();
        arrows.Clear();
    }

    public void RemoveTarget(Transform targ)
    {
        targets.Remove(targ);
        UpdateDisplacement();
    }
    public void RemoveTargets(Transform[] targ)
    {
        for (int c = 0; c < targ.Length; c++)
        {
            int ind = targets.IndexOf(targ[c]);
            if (ind != -1)
                targets.RemoveAt(ind);
        }

        UpdateDisplacement();
    }


    #region 1general func

    /// <summary>
    /// Arrows only grow to match the target count, and arrow c always serves target c.
    /// </summary>
    void CheckArrowCount()
    {
        while (targets.Count > arrows.Count)
            arrows.Add(prefabArrow.Spawn(TransEx.V3Zero, Quaternion.Euler(-90F, 0F, 0F), base.transform).transform);
    }

    /// <summary>
    /// For each target, the offset is the highest renderer top above the pivot, stretched by 1.2
    /// and padded by 0.5. Example: a bounds centre 1 above the pivot with extents.y 2 gives 1 + 2.4
    /// + 0.5 = 3.9.
    /// </summary>
    void UpdateDisplacement()
    {
        while (displacement.Count < targets.Count)
            displacement.Add( new Vector3() );

        for (int c = 0; c < targets.Count; c++)
        {
            if (targets[c] == null) continue; //уничтоженная цель, LateUpdate её уберёт
            tempRens = targets[c].GetComponentsInChildren<Renderer>();
            tempY = new float[tempRens.Length];

            for (int a = 0; a < tempRens.Length; a++)
                tempY[a] = (tempRens[a].GetComponent<ParticleSystem>() != null) ?
                    float.NegativeInfinity :
                    (tempRens[a].bounds.center - targets[c].position).y + tempRens[a].bounds.extents.y * 1.2F + 0.5F;

            displacement[c] = new Vector3(0F, Mathf.Max(tempY), 0F);
        }
    }

    #endregion

    void LateUpdate()
    {
        // Walks backwards so that removals do not shift entries still to be checked.
        for (int c = targets.Count - 1; c >= 0; c--)
        {
            if (targets[c] == null)
                RemoveTarget(targets[c]);
        }

        for (int c = 0; c < targets.Count; c++)
        {
            if ((targets[c].position - basePos.position).sqrMagnitude < dist)
            {
                arrows[c].position = targets[c].position + displacement[c];
                if (!arrows[c].gameObject.activeSelf) arrows[c].gameObject.SetActive(true);
            }
            else
            {
                if (arrows[c].gameObject.activeSelf) arrows[c].gameObject.SetActive(false);
            }
        }

        // Arrows past the target count belong to removed targets and stay hidden until a new
        // target reuses them.
        for (int c = targets.Count; c < arrows.Count; c++)
        {
            if (arrows[c].gameObject.activeSelf) arrows[c].gameObject.SetActive(false);
        }
    }
}
