// Stand-in for the game engine: coroutines and the things a coroutine can yield.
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

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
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

    // A running coroutine: the engine steps its enumerator and waits on what it yields.
    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { NextFrame, Seconds, EndOfFrame, Other, Operation }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool finished;
        readonly List<Coroutine> waiters = new List<Coroutine>();
        Wait wait;
        int readyFrame;
        float readyTime;
        AsyncOperation operation;
        Coroutine nested;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        // Runs the enumerator up to its next yield (or its end).
        internal void Resume()
        {
            if (finished) return;
            nested = null;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (finished) return;
            if (more) WaitFor(routine.Current);
            else Finish();
        }

        void WaitFor(object instruction)
        {
            switch (instruction)
            {
                case WaitForSeconds seconds:
                    wait = Wait.Seconds;
                    readyTime = Time.time + seconds.seconds;
                    break;
                case WaitForEndOfFrame _:
                    wait = Wait.EndOfFrame;
                    break;
                case AsyncOperation asyncOperation:
                    wait = Wait.Operation;
                    operation = asyncOperation;
                    break;
                case Coroutine other:
                    WaitOn(other);
                    break;
                case IEnumerator inner:
                    nested = EngineLoop.StartCoroutine(owner, inner, null);
                    WaitOn(nested);
                    break;
                default:
                    wait = Wait.NextFrame;
                    readyFrame = Time.frameCount + 1;
                    break;
            }
        }

        void WaitOn(Coroutine other)
        {
            if (other == null || other.finished)
            {
                wait = Wait.NextFrame;
                readyFrame = Time.frameCount + 1;
                return;
            }
            wait = Wait.Other;
            other.waiters.Add(this);
        }

        internal bool IsReady(bool endOfFrame)
        {
            switch (wait)
            {
                case Wait.NextFrame: return !endOfFrame && Time.frameCount >= readyFrame;
                case Wait.Seconds: return !endOfFrame && Time.time >= readyTime;
                case Wait.EndOfFrame: return endOfFrame;
                case Wait.Operation: return !endOfFrame && operation.isDone;
                default: return false;
            }
        }

        void Finish()
        {
            finished = true;
            EngineLoop.Forget(this);
            foreach (Coroutine waiter in waiters.ToArray())
                if (!waiter.finished && Object.IsAlive(waiter.owner)) waiter.Resume();
            waiters.Clear();
        }

        // Ends the coroutine where it stands, with what it runs nested inside it.
        internal void Stop()
        {
            if (finished) return;
            finished = true;
            EngineLoop.Forget(this);
            nested?.Stop();
        }
    }
}
