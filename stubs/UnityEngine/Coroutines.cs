// Stand-in for the game engine's coroutines and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset() { }
    }

    // A running coroutine: it resumes when what it last yielded lets it.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object waiting;
        double resumeAt;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool AtEndOfFrame => waiting is WaitForEndOfFrame;

        internal bool Ready(bool endOfFrame)
        {
            if (done || owner.destroyed || frame == Engine.frameCount && !endOfFrame)
                return false;
            switch (waiting)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.timeAsDouble >= resumeAt;
                case CustomYieldInstruction c: return !endOfFrame && !c.keepWaiting;
                case Coroutine c: return !endOfFrame && c.done;
                // Any other yielded value, a nested IEnumerator included, only resumes on the next
                // frame, while Unity runs a yielded IEnumerator as a coroutine and waits for it to
                // finish.
                default: return !endOfFrame;
            }
        }

        internal void Advance()
        {
            frame = Engine.frameCount;
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            waiting = routine.Current;
            if (waiting is WaitForSeconds w)
                resumeAt = Time.timeAsDouble + w.seconds;
        }
    }
}
