// Stand-in for Unity Ads' ShowResult (not available here).
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}
