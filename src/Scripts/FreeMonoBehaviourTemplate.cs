/*
 * Base component that forwards Awake, Start, OnEnable and OnDisable to overridable hooks.
 * SetEnable is skipped on the first enable, which runs before Start sets isInit.
 */
using UnityEngine;

public abstract class FreeMonoBehaviourTemplate : MonoBehaviour 
{
    bool isInit;

    public virtual void InitAwake() { }

    public virtual void InitStart() { }

    public virtual void SetEnable() { }

    public virtual void SetDisable() { }

    void Awake()
    {
        InitAwake();
    }

    void OnEnable()
    {
        if(isInit)
        {
            SetEnable();
        }
    }

    void Start()
    {
        InitStart();
        isInit = true;
    }

    void OnDisable()
    {
        SetDisable();
    }
}
