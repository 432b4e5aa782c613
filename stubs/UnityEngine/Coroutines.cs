// Stand-in for Unity coroutines and yield instructions (run by Engine.Step).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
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

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unity's CustomYieldInstruction is an IEnumerator; this one is not enumerable, so a yielded
    /// instance is only polled through keepWaiting.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public virtual bool isDone => done;

        /// <summary>
        /// Only 0 or 1 here; Unity reports fractional progress while an operation runs.
        /// </summary>
        public virtual float progress => done ? 1f : 0f;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int frame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool AtEndOfFrame => wait is WaitForEndOfFrame;

        internal bool Ready()
        {
            try
            {
                return wait switch
                {
                    WaitForSeconds => Time.frameCount > frame && Time.now >= until,
                    WaitForSecondsRealtime => Time.frameCount > frame && Time.realtimeSinceStartup >= until,
                    CustomYieldInstruction c => !c.keepWaiting,
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.done,
                    _ => Time.frameCount > frame
                };
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
                return false;
            }
        }

        // Runs the routine up to its next yield; a yielded IEnumerator runs nested, at once.
        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        done = stack.Count == 0;
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                {
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = y;
                frame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    until = Time.now + w.seconds;
                }
                else if (y is WaitForSecondsRealtime r)
                {
                    until = Time.realtimeSinceStartup + r.seconds;
                }
                else if (y is CustomYieldInstruction && Ready())
                {
                    continue;
                }
                return;
            }
        }
    }
}
