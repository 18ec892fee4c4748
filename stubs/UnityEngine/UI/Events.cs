// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): real listener lists; written from this project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Only listeners added in code are kept. Unlike Unity's UnityEventBase, there are no
    /// persistent calls set up in the inspector.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    [Serializable]
    public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
    {
        // Runtime listeners are not serialized, so a copy made by Instantiate starts without them, as in Unity.
        [NonSerialized]
        private List<TAction> runtime;

        private List<TAction> listeners { get { return runtime ?? (runtime = new List<TAction>()); } }

        public void AddListener(TAction call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        public void RemoveListener(TAction call)
        {
            // Removes every registration equal to call (same target and method), as Unity does.
            listeners.RemoveAll(l => l.Equals(call));
        }

        public override void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected TAction[] Snapshot()
        {
            return listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (UnityAction a in Snapshot())
            {
                a();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Snapshot())
            {
                a(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> a in Snapshot())
            {
                a(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (UnityAction<T0, T1, T2> a in Snapshot())
            {
                a(arg0, arg1, arg2);
            }
        }
    }
}
