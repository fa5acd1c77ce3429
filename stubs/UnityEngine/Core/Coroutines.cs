// Stand-in for Unity's coroutines and yield instructions (engine stand-in, written for this
// project; not Unity's code). null and any other value wait a frame; WaitForSeconds counts
// Time.deltaTime; WaitUntil, CustomYieldInstruction, AsyncOperation and Coroutine wait until done;
// a nested IEnumerator runs inside.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// This waits as null does and resumes in the next frame's coroutine pass, while Unity resumes
    /// it at the end of the same frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        protected bool done;
        public virtual bool isDone { get { return done; } }
        /// <summary>
        /// Progress only jumps from 0 to 1 unless a subclass overrides it, while Unity reports
        /// values in between while loading.
        /// </summary>
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        public event Action<AsyncOperation> completed;
        protected void Complete() { done = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingOn;
        float secondsLeft;
        int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        bool Waiting()
        {
            switch (waitingOn)
            {
                case WaitForSeconds _: secondsLeft -= Time.deltaTime; return secondsLeft > 1e-5f;
                case CustomYieldInstruction c: return c.keepWaiting;
                case AsyncOperation op: return !op.isDone;
                case Coroutine co: return !co.done;
                default: return false;
            }
        }

        internal void Step()
        {
            if (done || steppedFrame == Time.frameCount) return;
            steppedFrame = Time.frameCount;
            if (owner == null || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (Waiting()) return;
            waitingOn = null;
            while (stack.Count > 0)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                object current = stack.Peek().Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingOn = current;
                if (current is WaitForSeconds w) secondsLeft = w.seconds;
                return;
            }
            done = true;
        }
    }
}
