// Stand-in for UnityEngine.Touch (Unity engine, not available here).
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }

        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }
}
