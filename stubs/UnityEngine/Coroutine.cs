// Stand-in for UnityEngine.Coroutine (Unity engine, not available here): an IEnumerator that its
// MonoBehaviour resumes each frame; nested IEnumerators and coroutines run to their end first.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly IEnumerator first;
        object waitingFor;
        float resumeAt;
        internal bool done;
        internal string methodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            first = routine;
            stack.Push(routine);
            string n = routine.GetType().Name;
            if (n.StartsWith("<", System.StringComparison.Ordinal)) methodName = n.Substring(1, n.IndexOf('>') - 1);
        }

        internal bool Runs(IEnumerator routine) { return first == routine; }

        internal void Stop() { done = true; stack.Clear(); }

        bool Waiting()
        {
            if (waitingFor is WaitForSeconds) return Time.time < resumeAt;
            if (waitingFor is Coroutine) return !((Coroutine)waitingFor).done;
            return false;
        }

        /// <summary>Runs the coroutine until its next yield, unless what it waits for is not over.</summary>
        internal void Step()
        {
            if (done || Waiting()) return;
            waitingFor = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { EngineHost.Report(owner, e); Stop(); return; }
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                waitingFor = y;
                if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
