// Stand-in for Unity IAP's IAppleExtensions (not available here).
using System;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
