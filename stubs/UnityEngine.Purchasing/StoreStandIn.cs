// Test control of the Unity IAP stand-in (not a Unity IAP type): only a test's own call makes the
// store pay, once, for the next purchase of that product. A paid non-consumable stays owned on the
// store account (until Clear), as on a real store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        internal static readonly HashSet<string> paying = new HashSet<string>();
        internal static readonly HashSet<string> owned = new HashSet<string>();

        public static void WillPay(string productId) { paying.Add(productId); }

        public static void Clear() { paying.Clear(); owned.Clear(); }
    }
}
