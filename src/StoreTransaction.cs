/*
 * Purchase success view kinds and transaction outcomes; Undefined is zero, so it is the result's
 * default.
 */
using Extensions;
using UnityEngine.Purchasing;

public enum SuccesViewType
{
    Coins,
    Hints,
    CoinsWithHints,
    Premium,
    Ads
}

public enum StoreTransactionResultType
{
    Undefined,
    Succeed,
    Failed,
    AnotherTransactionInProgress,
    NotInitialized,
}
