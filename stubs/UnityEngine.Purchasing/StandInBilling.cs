// Stand-in for the app store's billing service behind Unity IAP (namespace UnityEngine.Purchasing).
// Initialisation succeeds with the products of the builder, each with metadata of its own (title = id,
// prices 0.99, 1.99, ... USD in the order added). Every purchase answers NOT paid: the listener hears
// OnPurchaseFailed(product, PaymentDeclined). A restore finds nothing. The store answers at once, on
// the caller's thread.
// Stand-in API: StandInBilling.PayNextPurchase() — only a test calls it: the next purchase is then
// paid (ProcessPurchase with a receipt). Nothing else (no setting, file or data) makes the store pay;
// a payment set before the store initialises is dropped then.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public static class StandInBilling
    {
        private static readonly object s_lock = new object();
        private static bool s_payNextPurchase;

        // Stand-in API (tests only): the next purchase is paid.
        public static void PayNextPurchase()
        {
            lock (s_lock)
            {
                s_payNextPurchase = true;
            }
        }

        private static bool TakePayment()
        {
            lock (s_lock)
            {
                bool pay = s_payNextPurchase;
                s_payNextPurchase = false;
                return pay;
            }
        }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            TakePayment();
            var products = new List<Product>();
            foreach (ProductDefinition definition in builder.ordered)
            {
                decimal price = 0.99m + products.Count;
                var metadata = new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture));
                products.Add(new Product(definition, metadata, true));
            }
            if (products.Count == 0)
            {
                Debug.Log("Billing: initialisation failed, no products");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Debug.Log("Billing: initialised with " + products.Count + " products");
            var store = new Store(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener m_listener;
            private readonly List<Product> m_pending = new List<Product>();

            public Store(IStoreListener listener, ProductCollection products)
            {
                m_listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId) ??
                    new Product(new ProductDefinition(productId), null, false);
                InitiatePurchase(product);
            }

            public void InitiatePurchase(Product product)
            {
                if (!product.availableToPurchase)
                {
                    Debug.Log("Billing: " + product.definition.id + " is not a product of this app");
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (m_pending.Contains(product))
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                    return;
                }
                if (!TakePayment())
                {
                    Debug.Log("Billing: purchase of " + product.definition.id + " not paid");
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"StandInBilling\",\"TransactionID\":\"" + product.transactionID +
                    "\",\"ProductId\":\"" + product.definition.id + "\"}";
                Debug.Log("Billing: purchase of " + product.definition.id + " paid");
                if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                {
                    m_pending.Add(product);
                }
            }

            public void ConfirmPendingPurchase(Product product)
            {
                m_pending.Remove(product);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            // Nothing was bought before on this account, so nothing is restored.
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Billing: restore found no purchases");
                callback(true);
            }
        }
    }
}
