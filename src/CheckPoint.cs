/*
 * A trigger point that a quest controller turns on and off. While it is active, the first collider
 * tagged Player to enter it switches it off and raises OnChecked with this GameObject. isActive
 * follows the GameObject's active state only when that state is changed through SetActive or
 * SetInActive.
 */
using System;
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public Action<GameObject> OnChecked, OnFailChecked;//заготовка

    public int ID = 0;

    public int Index = 0;

    public CheckPointType type;

    public bool isCompleted;

    public Texture icon;

    #region Get/Set

    // gettes for questControl

    private Transform ThisTrans;

    private bool isActive;

    private void Start()
    {
        // The transform is cached in Start, so GetTransform returns null if it is called before
        // this object's first frame.
        ThisTrans = transform;
    }

    public virtual Transform GetTransform()
    {
        return ThisTrans;
    }

    public virtual void SetActive()
    {
        gameObject.SetActive(true);

        isActive = true;
    }

    public virtual void SetInActive()
    {
        gameObject.SetActive(false);

        isActive = false;
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (isActive && coll.tag == "Player" && OnChecked != null)
        {
            // The point is deactivated before listeners run, so isActive is already false when
            // they are called and it cannot fire a second time.
            SetInActive();
            OnChecked(gameObject);
        }
    }

    public virtual bool IsActive() { return isActive; }

    public virtual void Check()
    {
        isCompleted = true;
    }

    public virtual Transform GetPointPosition()
    {
        return null;
    }

    public virtual Texture GetIcon()
    {
        return icon;
    }

    #endregion

}
