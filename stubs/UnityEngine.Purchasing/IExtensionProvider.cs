// Stand-in for Unity IAP's IExtensionProvider (not available here).
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension { }
}
