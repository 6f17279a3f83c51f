/*
 * Connects the shop to IPurchaseHelper. Initialize subscribes to the helper's purchase and restore
 * events and starts it with the PurchaseData offers and auto-confirmation, and Dispose
 * unsubscribes. Successful purchase results become StoreItemBought, tagged Restored while a
 * restore is running and Bought otherwise. Every other result becomes
 * StoreItemPurchaseFailedResponse, and a restore that fails or yields nothing raises
 * ItemsRestorField.
 */
using System;
using System.Collections.Generic;
using Enums;
using Extensions;
using UnityEngine.Purchasing;
using Zenject;

namespace Purchasing
{
    /// <summary>
    /// The shop's side of the store: sells the offers of PurchaseData through the purchase helper
    /// and reports bought, restored and failed transactions.
    /// </summary>
    public class StoreManager : IInitializable, IDisposable
    {
        [Inject] private IPurchaseHelper _purchaseHelper;
        [Inject] private PurchaseData _purchaseData;

        private bool _restoring;
        private int _restoredCount;

        public event EventHandler<EventArgsGeneric<string, BoughtItemState>> StoreItemBought = (sender, e) => { };
        public event Action StoreItemPurchaseFailedResponse = () => { };
        public event Action ItemsRestorField = () => { };

        public List<PurchaseItem> Items => _purchaseData.Items;

        public void Initialize()
        {
            _purchaseHelper.ItemPurchased += OnItemPurchased;
            _purchaseHelper.ItemsRestored += OnItemsRestored;
            // Subscribing before Init means no result is missed; true makes ProcessPurchase
            // complete each purchase itself, with no pending confirmation.
            _purchaseHelper.Init(Items, true);
        }

        public void Dispose()
        {
            _purchaseHelper.ItemPurchased -= OnItemPurchased;
            _purchaseHelper.ItemsRestored -= OnItemsRestored;
        }

        public void Buy(PurchaseItem item)
        {
            _purchaseHelper.Purchase(item);
        }

        public void RestoreTransactions()
        {
            // The flag and counter are reset before the helper starts, because a helper without a
            // store answers within this call.
            _restoring = true;
            _restoredCount = 0;
            _purchaseHelper.RestoreTransactions();
        }

        /// <summary>
        /// Null until the store has initialized.
        /// </summary>
        public ProductMetadata GetMetadataFromStore(PurchaseItem item)
        {
            return _purchaseHelper.GetMetadata(item);
        }

        private void OnItemPurchased(object sender, EventArgsGeneric<StoreTransactionResult> e)
        {
            if (e.SomeObject.ResultType == StoreTransactionResultType.Succeed)
            {
                if (_restoring)
                {
                    // Counted only while restoring, so that OnItemsRestored can tell when a
                    // restore brought nothing back.
                    _restoredCount++;
                }
                StoreItemBought(this, new EventArgsGeneric<string, BoughtItemState>(e.SomeObject.ProductId,
                    _restoring ? BoughtItemState.Restored : BoughtItemState.Bought));
            }
            else
            {
                // Every result other than Succeed ends up here, without its type or product id.
                StoreItemPurchaseFailedResponse();
            }
        }

        /// <summary>
        /// A failed restore, or one that restored nothing, is reported as ItemsRestorField.
        /// </summary>
        private void OnItemsRestored(object sender, EventArgsGeneric<bool> e)
        {
            // Cleared first, so later purchases are tagged Bought again. For example, success with
            // 0 restored raises ItemsRestorField, while success with 2 restored raises nothing.
            _restoring = false;
            if (!e.SomeObject || _restoredCount == 0)
            {
                ItemsRestorField();
            }
        }
    }
}
