// Stand-in for Unity IAP's StandardPurchasingModule (not available here): the store of this platform,
// taken to be Google Play.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }
}
