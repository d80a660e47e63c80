// Stand-in for Unity Ads' UnityEngine.Advertisements.Advertisement (not available here): supported,
// but no ad is ever ready unless a test's own call makes one ready (AdsStandIn.MakeReady); showing it
// hands the result that call chose to the callback.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static readonly Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult>();

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        public static bool IsReady(string placementId) { return ready.ContainsKey(placementId); }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result;
            if (!ready.TryGetValue(placementId, out result)) result = ShowResult.Failed;
            ready.Remove(placementId);
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
