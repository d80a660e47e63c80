// The host side of the Unity stand-in (not a Unity type): what the engine does around the game's
// scripts, used alike by the tests and the start program. It keeps the live objects, runs frames
// (Start, FixedUpdate and physics, Update, Invoke, coroutines, LateUpdate, then destroys and scene
// loads at the end of the frame), feeds taps and keys, registers Resources assets, and gives a
// script's unassigned inspector references blank objects, as an unwired scene would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingWake = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Queue<Touch[]> touchFrames = new Queue<Touch[]>();
        static int building;
        static string pendingScene;

        /// <summary>Seconds of game time per frame at timeScale 1.</summary>
        public static float FrameTime = 0.02f;

        /// <summary>What Debug.Log wrote, and the exceptions the game's scripts threw (Unity logs them and goes on).</summary>
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Set to echo the log to standard error.</summary>
        public static bool EchoLog;

        /// <summary>Destroys everything, clears input, time, scene and registered assets (not PlayerPrefs).</summary>
        public static void Reset()
        {
            foreach (GameObject g in live.ToArray())
                if (!g.destroyed && g.transform.parentT == null) DestroyNow(g);
            live.Clear();
            behaviours.Clear();
            colliders.Clear();
            pendingWake.Clear();
            destroyQueue.Clear();
            resources.Clear();
            touchFrames.Clear();
            building = 0;
            pendingScene = null;
            Log.Clear();
            Errors.Clear();
            Input.Clear();
            Time.Reset();
            Application.Reset();
            SceneManager.Reset();
            Physics.Reset();
        }

        // ---- objects ----

        internal static void Register(GameObject owner) { live.Add(owner); }

        internal static IEnumerable<GameObject> LiveObjects() { return live.ToArray(); }

        /// <summary>The colliders of active objects, in the order they were added (what FindAll would give, kept apart for the physics queries).</summary>
        internal static List<Collider> ActiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in colliders)
                if (!c.destroyed && c.owner.activeInHierarchy) list.Add(c);
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject g in live.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Collider && !c.owner.isAsset) colliders.Add((Collider)c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.owner.isAsset) return;
            behaviours.Add(mb);
            if (building > 0) pendingWake.Add(mb);
            else if (c.owner.activeInHierarchy) Wake(mb);
        }

        /// <summary>
        /// While the returned scope is open, new scripts are not woken: as when Unity loads a scene,
        /// every object exists and is wired before the first Awake. Disposing it wakes them in order.
        /// </summary>
        public static IDisposable Building() { building++; return new Scope(); }

        sealed class Scope : IDisposable
        {
            bool done;

            public void Dispose()
            {
                if (done) return;
                done = true;
                if (--building > 0) return;
                MonoBehaviour[] wake = pendingWake.ToArray();
                pendingWake.Clear();
                foreach (MonoBehaviour mb in wake)
                    if (!mb.destroyed && mb.owner.activeInHierarchy) Wake(mb);
            }
        }

        /// <summary>Makes a prefab: an object (with its children) that is not in the scene and runs no script, for Instantiate.</summary>
        public static GameObject Asset(GameObject owner)
        {
            foreach (GameObject g in owner.Subtree())
            {
                g.isAsset = true;
                live.Remove(g);
                foreach (Component c in g.components)
                {
                    if (c is Collider) colliders.Remove((Collider)c);
                    behaviours.Remove(c as MonoBehaviour);
                    pendingWake.Remove(c as MonoBehaviour);
                }
            }
            return owner;
        }

        /// <summary>A new prefab with the given name.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        /// <summary>What Resources.Load returns for this path.</summary>
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        internal static Object LoadResource(string path, Type type)
        {
            Object found;
            if (resources.TryGetValue(path, out found) && type.IsInstanceOfType(found)) return found;
            if (found != null) return null;
            // Missing art: a blank placeholder of the asked type, named after the path.
            Object blank;
            if (type == typeof(Object) || type == typeof(GameObject)) blank = Prefab(path);
            else if (typeof(Component).IsAssignableFrom(type)) blank = Prefab(path).AddComponent(type);
            else blank = Blank(type, path, null);
            resources[path] = blank;
            return blank;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.updateCall = mb.Message("Update");
                mb.lateUpdateCall = mb.Message("LateUpdate");
                mb.fixedUpdateCall = mb.Message("FixedUpdate");
                Send(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled && mb.owner.activeInHierarchy && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Activated(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (building > 0) { if (!pendingWake.Contains(mb)) pendingWake.Add(mb); }
                else Wake(mb);
            }
        }

        internal static void Deactivated(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                mb.StopAllCoroutines();
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || !mb.owner.activeInHierarchy) return;
            if (mb.enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Send(mb, "OnEnable"); }
            else if (!mb.enabled && mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject g = obj as GameObject;
            if (g != null)
            {
                List<GameObject> subtree = g.Subtree();
                foreach (GameObject s in subtree)
                    if (s.activeInHierarchy) Deactivated(s);
                foreach (GameObject s in subtree)
                    foreach (Component c in s.components.ToArray())
                        RemoveComponent(c);
                foreach (GameObject s in subtree)
                {
                    s.destroyed = true;
                    live.Remove(s);
                }
                if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform) return;
            if (comp != null)
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    mb.StopAllCoroutines();
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
                }
                RemoveComponent(comp);
                comp.owner.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void RemoveComponent(Component c)
        {
            if (c is Collider) colliders.Remove((Collider)c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
                pendingWake.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- calling the game's scripts ----

        static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = mb.FindMethod(message, 0);
            if (m == null) return;
            object result = Call(mb, m, null);
            if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(mb, e.InnerException); return null; }
        }

        static void Call(MonoBehaviour mb, Action a)
        {
            try { a(); }
            catch (Exception e) { Report(mb, e); }
        }

        internal static void Report(MonoBehaviour mb, Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message + " (" + (mb != null ? mb.GetType().Name : "?") + ")\n" + e.StackTrace;
            Errors.Add(text);
            Log.Add(text);
            if (EchoLog) Console.Error.WriteLine(text);
        }

        internal static void AddLog(string text)
        {
            Log.Add(text);
            if (EchoLog) Console.Error.WriteLine(text);
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.owner.activeInHierarchy; }

        // ---- frames ----

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.NextFrame(touchFrames.Count > 0 ? touchFrames.Dequeue() : new Touch[0]);
            RunStarts();
            if (Time.deltaTime > 0f)
            {
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.fixedUpdateCall != null && mb.startCalled && Runs(mb)) Call(mb, mb.fixedUpdateCall);
                Physics.Simulate(Time.deltaTime);
            }
            Input.SendMouseDown();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.updateCall != null && mb.startCalled && Runs(mb)) Call(mb, mb.updateCall);
            RunInvokes();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                foreach (Coroutine c in mb.coroutines.ToArray())
                    if (!mb.destroyed) c.Step();
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.lateUpdateCall != null && mb.startCalled && Runs(mb)) Call(mb, mb.lateUpdateCall);
            Renderer.CheckVisibility();
            EndOfFrame();
        }

        /// <summary>Runs frames for this many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / FrameTime - 0.001f));
            for (int i = 0; i < frames; i++) Step();
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.startCalled || !Runs(mb)) continue;
                    mb.startCalled = true;
                    any = true;
                    Send(mb, "Start");
                }
            }
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.awoken) continue;
                foreach (MonoBehaviour.PendingInvoke inv in mb.invokes.ToArray())
                {
                    if (mb.destroyed || inv.due > Time.time || !mb.invokes.Contains(inv)) continue;
                    if (inv.repeat >= 0f) inv.due += Mathf.Max(inv.repeat, 0.0001f);
                    else mb.invokes.Remove(inv);
                    MethodInfo m = mb.FindMethod(inv.method, 0);
                    if (m == null) { Errors.Add("Invoke: no method " + inv.method + " on " + mb.GetType().Name); continue; }
                    Call(mb, m, null);
                }
            }
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Value > Time.time) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject g in live.ToArray())
                    if (!g.destroyed && g.transform.parentT == null && !g.keepOnLoad) DestroyNow(g);
                destroyQueue.RemoveAll(d => d.Key.destroyed);
                Time.LevelLoaded();
                using (Building()) SceneManager.Loaded(scene);
            }
        }

        internal static void LoadScene(string name) { pendingScene = name; }

        // ---- input ----

        /// <summary>A touch that begins at this screen point on one frame and ends there on the next; runs both frames.</summary>
        public static void Tap(Vector3 screenPoint)
        {
            touchFrames.Enqueue(new[] { new Touch(0, screenPoint, TouchPhase.Began) });
            touchFrames.Enqueue(new[] { new Touch(0, screenPoint, TouchPhase.Ended) });
            Step();
            Step();
        }

        /// <summary>Taps the screen point over the active collider of that name; false when there is none.</summary>
        public static bool TapObject(string name)
        {
            Collider target = FindCollider(name);
            if (target == null || Camera.main == null) return false;
            Tap(Camera.main.WorldToScreenPoint(target.bounds.center));
            return true;
        }

        /// <summary>The active collider of that name, the nearest to the camera first.</summary>
        public static Collider FindCollider(string name)
        {
            Collider best = null;
            foreach (Object o in FindAll(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.name == name && c.enabled && (best == null || c.bounds.center.z < best.bounds.center.z)) best = c;
            }
            return best;
        }

        /// <summary>A touch that begins at one screen point, moves over the given frames and ends at the other.</summary>
        public static void Swipe(Vector3 from, Vector3 to, int frames)
        {
            touchFrames.Enqueue(new[] { new Touch(0, from, TouchPhase.Began) });
            for (int i = 1; i < frames; i++)
                touchFrames.Enqueue(new[] { new Touch(0, Vector3.Lerp(from, to, (float)i / frames), TouchPhase.Moved) });
            touchFrames.Enqueue(new[] { new Touch(0, to, TouchPhase.Ended) });
            for (int i = 0; i <= frames; i++) Step();
        }

        /// <summary>Touches for the coming frames, one array a frame, for what Tap and Swipe do not cover.</summary>
        public static void QueueTouches(params Touch[] frame) { touchFrames.Enqueue(frame); }

        /// <summary>The app goes to the background (true) or comes back (false): every running script gets OnApplicationPause.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Runs(mb)) mb.CallByName("OnApplicationPause", paused);
        }

        /// <summary>Presses a key for one frame and runs it.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
            Step();
        }

        // ---- wiring ----

        /// <summary>
        /// Gives a script what an unwired scene object would have after Unity's serialization: empty
        /// strings, empty lists and fresh serializable objects; and, beyond Unity, blank objects for
        /// unassigned object references (arrays of them get one blank element), so that the script
        /// runs. Blank components made for a reference are wired the same way, depth levels down.
        /// </summary>
        public static T Wire<T>(T component, int depth = 1) where T : Component
        {
            foreach (FieldInfo f in Cloner.SerializedFields(component.GetType()))
            {
                if (f.GetValue(component) != null) continue;
                object blank = BlankValue(f.FieldType, f.Name, depth);
                if (blank != null) f.SetValue(component, blank);
            }
            return component;
        }

        static object BlankValue(Type t, string name, int depth)
        {
            if (t == typeof(string)) return string.Empty;
            if (typeof(Object).IsAssignableFrom(t)) return Blank(t, name, depth);
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                Array a = Array.CreateInstance(e, typeof(Object).IsAssignableFrom(e) ? 1 : 0);
                if (a.Length > 0) a.SetValue(Blank(e, name, depth), 0);
                return a;
            }
            return Cloner.DefaultValue(t);
        }

        static Object Blank(Type t, string name, int? depth)
        {
            if (t == typeof(GameObject)) return new GameObject(name);
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t == typeof(Transform)) return new GameObject(name).transform;
                if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                Component c = new GameObject(name).AddComponent(t);
                if (depth.HasValue && depth.Value > 0) Wire(c, depth.Value - 1);
                return c;
            }
            if (t.IsAbstract) return null;
            Object o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
    }
}
