// Stand-in for Unity's coroutines and yield instructions: a coroutine is a stack of enumerators
// that the frame loop resumes once what it waits for is done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only 0 or 1 here; Unity reports partial progress while loading.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after completion is never called here; Unity calls such a handler at
        /// once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private Func<bool> waiting;
        internal bool endOfFrame;
        public bool finished { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready => !finished && (waiting == null || !waiting());

        // Runs the coroutine until it yields something to wait for, or ends.
        internal void Advance()
        {
            waiting = null;
            endOfFrame = false;
            while (!finished)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (finished) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                switch (top.Current)
                {
                    case null:
                        waiting = NextFrame();
                        return;
                    case WaitForSeconds w:
                        float until = Time.time + w.seconds;
                        waiting = () => Time.time < until;
                        return;
                    case WaitForEndOfFrame _:
                        endOfFrame = true;
                        return;
                    case Coroutine other:
                        waiting = () => !other.finished;
                        return;
                    case AsyncOperation op:
                        waiting = () => !op.isDone;
                        return;
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting) continue;
                        waiting = () => custom.keepWaiting;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    // Any other value, including a WaitForFixedUpdate, resumes on the next frame
                    // here; Unity resumes a WaitForFixedUpdate after the next physics step.
                    default:
                        waiting = NextFrame();
                        return;
                }
            }
        }

        private static Func<bool> NextFrame()
        {
            int frame = Time.frameCount;
            return () => Time.frameCount == frame;
        }
    }
}
