// Stand-in for Unity Ads' ShowOptions (not available here).
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }
}
