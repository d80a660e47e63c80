// Stand-in for Unity IAP's ProductDefinition (not available here).
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        /// <summary>
        /// Internal in this stub; Unity IAP's constructor is public.
        /// </summary>
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }
}
