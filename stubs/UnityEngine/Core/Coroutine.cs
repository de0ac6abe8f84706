// Stand-in for Unity's coroutines: Coroutine, the yield instructions, and their stepping.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;
        public WaitUntil(System.Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;
        public WaitWhile(System.Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal bool done;
        internal Phase phase = Phase.Update;
        float resumeTime = float.NegativeInfinity;
        int resumeFrame;
        Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready(Phase now)
        {
            if (done || now != phase) return false;
            if (waitingFor != null) return waitingFor.done;
            return Time.frameCount >= resumeFrame && Time.time >= resumeTime;
        }

        // Runs the routine until its next yield; nested enumerators run at once, as in the engine.
        internal void Step()
        {
            waitingFor = null;
            phase = Phase.Update;
            resumeTime = float.NegativeInfinity;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { Engine.Report(e); Stop(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                else if (y is WaitForFixedUpdate) { phase = Phase.Fixed; resumeFrame = 0; }
                else if (y is WaitForEndOfFrame) { phase = Phase.EndOfFrame; resumeFrame = 0; }
                else if (y is Coroutine c) { if (!c.done) waitingFor = c; else continue; }
                else if (y is IEnumerator nested) { stack.Push(nested); continue; }
                return;
            }
        }
    }
}
