// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine, not available here).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        public bool IsName(string name) { return state == name; }
    }
}
