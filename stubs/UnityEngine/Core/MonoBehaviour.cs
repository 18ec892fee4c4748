// Stand-in for Unity's MonoBehaviour, coroutines and Invoke timers; written for this project from
// its callers, no Unity source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines as stacks of nested enumerators that EngineHost resumes once their yield
    /// condition is met, and queues Invoke timers in EngineHost's list.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Ready has no case for WaitForFixedUpdate, so in this stub it resumes on the next frame like
    /// a null yield; Unity resumes it after the physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int doneFrame;
        internal Action onDone;

        public bool isDone
        {
            get { return doneFrame >= 0 && Time.frameCount >= doneFrame; }
        }

        /// <summary>
        /// This stub reports a fixed 0.9 until the load is done, while Unity's progress rises
        /// during loading.
        /// </summary>
        public float progress
        {
            get { return isDone ? 1f : 0.9f; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            object w = waitingFor;
            if (w is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (w is WaitForSeconds)
                return Time.time + 1e-4f >= resumeAt;
            if (w is Coroutine c)
                return c.done;
            if (w is AsyncOperation op)
                return op.isDone;
            return Time.frameCount > yieldFrame;
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.ReportException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds s)
                    resumeAt = Time.time + s.seconds;
                return;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
                return null;
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            Coroutine c = StartCoroutine(routine);
            if (c != null)
                c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineHost.coroutines)
                if (c.owner == this && c.root == routine)
                    c.done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
                routine.done = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineHost.coroutines)
                if (c.owner == this && c.methodName == methodName)
                    c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.coroutines)
                if (c.owner == this)
                    c.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.InvokeTimer { owner = this, method = methodName, due = Time.time + time, rate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.InvokeTimer { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            EngineHost.invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }
    }
}
