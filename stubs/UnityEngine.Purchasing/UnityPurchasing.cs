// Stand-in for Unity IAP's UnityPurchasing (not available here): initialises at once with the products
// the game configures. No product has a receipt and every purchase fails as unpaid (PaymentDeclined),
// unless a test's own call (StoreStandIn.WillPay) makes the store pay for that product.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Controller c = new Controller(listener);
            foreach (ProductDefinition d in builder.products) c.products.all.Add(new Product(d));
            listener.OnInitialized(c, new Extensions());
        }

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
                product.receipt = "{\"Store\":\"StandIn\",\"Payload\":\"" + product.definition.id + "\"}";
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
