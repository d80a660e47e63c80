// Stand-in for Unity IAP's IPurchasingModule (not available here).
namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule { }
}
