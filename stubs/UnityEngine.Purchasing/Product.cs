// Stand-in for Unity IAP's Product (not available here): no receipt until the store pays for it.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
    }
}
