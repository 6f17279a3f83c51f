/*
 * Wraps Unity IAP behind IPurchaseHelper. Init registers each offer's product id and type and
 * starts initialization with this object as the listener, and the store later calls OnInitialized
 * or OnInitializeFailed. Purchases and restores go through the controller obtained there; until it
 * arrives, they are answered at once as not initialized or unsuccessful. Store callbacks clear the
 * one-purchase-at-a-time flag and are passed on as the Initialized, ItemPurchased and
 * ItemsRestored events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enums;
using Extensions;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Purchasing
{
    /// <summary>
    /// IPurchaseHelper over Unity IAP. Results of init, purchase and restore come back through the
    /// store listener methods and are passed on as the helper's events.
    /// </summary>
    public class PurchaseHelper : IPurchaseHelper, IStoreListener
    {
        /// <summary>
        /// Stays null until OnInitialized stores it, and every method that uses it checks it first.
        /// </summary>
        private IStoreController _controller;
        private IExtensionProvider _extensions;
        /// <summary>
        /// Decides whether ProcessPurchase completes a purchase at once or leaves it pending for
        /// ConfirmPendingPurchase.
        /// </summary>
        private bool _autoConfirmPendingPurchases;
        /// <summary>
        /// Set when a purchase starts and cleared by ProcessPurchase or OnPurchaseFailed, so a
        /// second Purchase made in between is answered AnotherTransactionInProgress.
        /// </summary>
        private bool _purchaseInProgress;

        public event EventHandler<EventArgsGeneric<bool>> Initialized = (sender, e) => { };
        public event EventHandler<EventArgsGeneric<StoreTransactionResult>> ItemPurchased = (sender, e) => { };
        public event EventHandler<EventArgsGeneric<bool>> ItemsRestored = (sender, e) => { };

        /// <summary>
        /// Moves from NotLoaded to Loading in Init, then to Loaded or Failed in the listener
        /// callbacks.
        /// </summary>
        public LoadableContentStatus InitializationStatus { get; private set; } = LoadableContentStatus.NotLoaded;

        public void Init(List<PurchaseItem> items, bool autoConfirmPendingPurchases)
        {
            _autoConfirmPendingPurchases = autoConfirmPendingPurchases;
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var item in items)
            {
                // InnAppKey is the store product id; the same key is later used for Purchase, for
                // WithID lookups and in results.
                builder.AddProduct(item.InnAppKey, item.ProductType);
            }
            InitializationStatus = LoadableContentStatus.Loading;
            UnityPurchasing.Initialize(this, builder);
        }

        public void Purchase(PurchaseItem item)
        {
            Purchase(item.InnAppKey);
        }

        public void Purchase(string id)
        {
            // Before initialization the result is raised within this call, with NotInitialized and
            // the requested id.
            if (_controller == null)
            {
                RaiseItemPurchased(StoreTransactionResultType.NotInitialized, id);
                return;
            }
            if (_purchaseInProgress)
            {
                RaiseItemPurchased(StoreTransactionResultType.AnotherTransactionInProgress, id);
                return;
            }
            // The flag is set before InitiatePurchase, so if the store answers within that call,
            // the callback still finds it set and clears it.
            _purchaseInProgress = true;
            _controller.InitiatePurchase(id);
        }

        /// <summary>
        /// Apple stores restore on request; other stores restore by themselves at initialization, so
        /// the answer comes at once.
        /// </summary>
        public void RestoreTransactions()
        {
            if (_controller == null)
            {
                // Without a controller the restore reports false at once.
                ItemsRestored(this, new EventArgsGeneric<bool>(false));
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On iOS the Apple extension does the restore and its boolean result is passed on;
                // restored purchases themselves come back through ProcessPurchase.
                _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
                    ItemsRestored(this, new EventArgsGeneric<bool>(result)));
                return;
            }
            ItemsRestored(this, new EventArgsGeneric<bool>(true));
        }

        public void ConfirmPendingPurchase(string id)
        {
            // Does nothing before initialization; the id has to be one registered in Init for
            // WithID to find the product.
            _controller?.ConfirmPendingPurchase(_controller.products.WithID(id));
        }

        /// <summary>
        /// Null before the store has initialized.
        /// </summary>
        public ProductMetadata GetMetadata(PurchaseItem item)
        {
            return _controller?.products.WithID(item.InnAppKey)?.metadata;
        }

        public List<Product> GetProductWithReceipts()
        {
            // Gives an empty list, not null, before initialization; after it, the store's products
            // that hold a receipt.
            return _controller == null
                ? new List<Product>()
                : _controller.products.all.Where(p => p.hasReceipt).ToList();
        }

        public ProductCollection GetStoreProductsColelction()
        {
            // Null before initialization.
            return _controller?.products;
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            _extensions = extensions;
            // The status is set before the event is raised, so Initialized handlers already see
            // Loaded.
            InitializationStatus = LoadableContentStatus.Loaded;
            Initialized(this, new EventArgsGeneric<bool>(true));
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("Store initialization failed: " + error);
            // The controller stays null, so later purchases keep getting NotInitialized.
            InitializationStatus = LoadableContentStatus.Failed;
            Initialized(this, new EventArgsGeneric<bool>(false));
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // This callback also runs for purchases not started here, such as restored ones, which
            // are reported as Succeed as well.
            _purchaseInProgress = false;
            RaiseItemPurchased(StoreTransactionResultType.Succeed, e.purchasedProduct.definition.id);
            // Complete finishes the transaction now; Pending leaves it open until
            // ConfirmPendingPurchase is called with its id.
            return _autoConfirmPendingPurchases ? PurchaseProcessingResult.Complete : PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
            _purchaseInProgress = false;
            // The failure reason is only logged; listeners get just Failed and the product id.
            RaiseItemPurchased(StoreTransactionResultType.Failed, product.definition.id);
        }

        private void RaiseItemPurchased(StoreTransactionResultType resultType, string id)
        {
            // Every purchase result goes through here as one StoreTransactionResult holding the
            // type and the product id.
            ItemPurchased(this, new EventArgsGeneric<StoreTransactionResult>(new StoreTransactionResult(resultType, id)));
        }
    }
}
