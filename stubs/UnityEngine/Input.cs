// Stand-in for UnityEngine.Input (Unity engine, not available here): the touches and keys of the
// current frame, fed by EngineHost; a touch that begins also presses the mouse over what it hits
// (OnMouseDown), as touches do on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Touch[] current = new Touch[0];
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void Press(KeyCode key) { pressed.Add(key); }

        internal static void NextFrame(Touch[] frame)
        {
            current = frame;
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void SendMouseDown()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            foreach (Touch t in current)
            {
                if (t.phase != TouchPhase.Began || t.fingerId != 0) continue;
                RaycastHit hit;
                if (Physics.Raycast(cam.ScreenPointToRay(t.position), out hit))
                    hit.collider.gameObject.SendMessage("OnMouseDown");
            }
        }

        internal static void Clear()
        {
            current = new Touch[0];
            pressed.Clear();
            down.Clear();
        }
    }
}
