// Test control of the Unity Ads stand-in (not a Unity Ads type): only a test's own call makes an ad ready.
namespace UnityEngine.Advertisements
{
    public static class AdsStandIn
    {
        /// <summary>Makes one ad of this placement ready; showing it ends with this result.</summary>
        public static void MakeReady(string placementId, ShowResult result) { Advertisement.ready[placementId] = result; }

        public static void Clear() { Advertisement.ready.Clear(); }
    }
}
