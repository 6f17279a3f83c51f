/*
 * In-app purchase contract over Unity IAP types: Init takes the item catalog and whether pending
 * purchases confirm automatically, and InitializationStatus reports load progress. Initialization,
 * purchase and restore outcomes arrive as events wrapping a bool or a StoreTransactionResult.
 */
using Extensions;
using Purchasing;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public interface IPurchaseHelper
{
    event EventHandler<EventArgsGeneric<bool>> Initialized;

    event EventHandler<EventArgsGeneric<StoreTransactionResult>> ItemPurchased;

    event EventHandler<EventArgsGeneric<bool>> ItemsRestored;

    void Init(List<PurchaseItem> items, bool autoConfirmPendingPurchases);

    Enums.LoadableContentStatus InitializationStatus { get; }

    void Purchase(PurchaseItem item);

    void Purchase(string id);

    void RestoreTransactions();

    void ConfirmPendingPurchase(string id);

    ProductMetadata GetMetadata(PurchaseItem item);

    List<Product> GetProductWithReceipts();

    UnityEngine.Purchasing.ProductCollection GetStoreProductsColelction();
}
