/// <summary>
/// The outcome of one store transaction, raised by IPurchaseHelper.ItemPurchased.
/// </summary>
public class StoreTransactionResult
{
    public StoreTransactionResultType ResultType;
    public string ProductId;

    public StoreTransactionResult(StoreTransactionResultType resultType, string productId)
    {
        ResultType = resultType;
        ProductId = productId;
    }
}
