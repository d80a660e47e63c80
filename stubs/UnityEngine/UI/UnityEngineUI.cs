// Stand-in for the namespace UnityEngine.UI (Unity UI, not available here): nine scripts name it in
// a using line and use none of its types.
namespace UnityEngine.UI
{
}
