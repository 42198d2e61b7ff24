/// <summary>
/// Asks the store for a product and hands its answer to the listener.
/// </summary>
public static class PELDERIXInAppPurchases
{
    public static void PurchaseItem (string id, IGSSInAppPurchases listener)
    {
        PurchaseResult result = AppStore.Purchase (id);
        if (result == PurchaseResult.Successful) {
            listener.PurchaseSuccessful (id);
        } else if (result == PurchaseResult.Canceled) {
            listener.PurchaseCanceled (id);
        } else {
            listener.PurchaseFailed (id);
        }
    }
}
