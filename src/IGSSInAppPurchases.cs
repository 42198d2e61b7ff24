/// <summary>
/// Receives the store's answer to a purchase.
/// </summary>
public interface IGSSInAppPurchases
{
    void PurchaseSuccessful (string id);

    void PurchaseCanceled (string id);

    void PurchaseFailed (string id);
}
