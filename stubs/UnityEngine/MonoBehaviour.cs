// Stand-in for UnityEngine.MonoBehaviour (Unity engine, not available here): the game's scripts.
// EngineHost calls their messages as Unity does; Invoke runs on scaled game time, and coroutines
// resume after Update each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, startCalled, onEnableCalled;
        internal Action updateCall, lateUpdateCall, fixedUpdateCall;
        internal readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal class PendingInvoke
        {
            public string method;
            public float due;
            public float repeat;
        }

        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal MethodInfo FindMethod(string methodName, int args)
        {
            string key = GetType().FullName + "." + methodName + "/" + args;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length == args) { found = m; break; }
                }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        internal Action Message(string methodName)
        {
            MethodInfo m = FindMethod(methodName, 0);
            if (m == null) return null;
            if (m.ReturnType == typeof(IEnumerator)) return () => StartCoroutine((IEnumerator)m.Invoke(this, null));
            return (Action)Delegate.CreateDelegate(typeof(Action), this, m);
        }

        /// <summary>Calls a method by name with no argument or one, as SendMessage and the engine's messages do.</summary>
        internal bool CallByName(string methodName, object arg)
        {
            MethodInfo m = FindMethod(methodName, 1);
            object[] args = new object[] { arg };
            if (m == null) { m = FindMethod(methodName, 0); args = null; }
            if (m == null) return false;
            object result = EngineHost.Call(this, m, args);
            if (result is IEnumerator) StartCoroutine((IEnumerator)result);
            return true;
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new PendingInvoke { method = methodName, due = Time.time + time, repeat = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new PendingInvoke { method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() { invokes.Clear(); }

        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

        public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }

        public bool IsInvoking() { return invokes.Count > 0; }

        /// <summary>
        /// The object is not checked for being active. Unity refuses to start a coroutine on an
        /// inactive GameObject and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>
        /// A name with no parameterless method of that name causes a NullReferenceException here.
        /// Unity logs an error and starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = FindMethod(methodName, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) { routine.Stop(); coroutines.Remove(routine); }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Runs(routine)) StopCoroutine(c);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.methodName == methodName) StopCoroutine(c);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.Stop();
            coroutines.Clear();
        }

        public static void print(object message) { Debug.Log(message); }
    }
}
