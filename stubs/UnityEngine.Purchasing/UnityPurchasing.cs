// Stand-in for Unity IAP's UnityPurchasing (not available here): initialises at once with the products
// the game configures. No product has a receipt and every purchase fails as unpaid (PaymentDeclined),
// unless a test's own call (StoreStandIn.WillPay) makes the store pay for that product. A paid
// non-consumable has its receipt again when the game initialises IAP anew (a new launch).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Controller c = new Controller(listener);
            foreach (ProductDefinition d in builder.products)
            {
                Product p = new Product(d);
                if (StoreStandIn.owned.Contains(d.id)) p.receipt = Receipt(d.id);
                c.products.all.Add(p);
            }
            listener.OnInitialized(c, new Extensions());
        }

        static string Receipt(string id) { return "{\"Store\":\"StandIn\",\"Payload\":\"" + id + "\"}"; }

        sealed class Controller : IStoreController
        {
            readonly IStoreListener listener;
            internal readonly ProductCollection products = new ProductCollection();

            internal Controller(IStoreListener listener) { this.listener = listener; }

            ProductCollection IStoreController.products { get { return products; } }

            public void InitiatePurchase(Product product)
            {
                if (!StoreStandIn.paying.Remove(product.definition.id))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = Receipt(product.definition.id);
                if (product.definition.type != ProductType.Consumable) StoreStandIn.owned.Add(product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        sealed class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            /// <summary>Nothing was bought on this store, so nothing comes back.</summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}
