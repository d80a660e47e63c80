// Stand-in for Unity IAP's store names (not available here).
namespace UnityEngine.Purchasing
{
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }
}
