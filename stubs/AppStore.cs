// Stand-in for the app store's billing service; it is not a store and takes no payment. Every
// purchase answers Failed (unpaid); only a test's own call to Approve makes the next purchase of that
// product answer Successful.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo ("Tests")]

public enum PurchaseResult
{
    Successful, Canceled, Failed
}

public static class AppStore
{
    static readonly HashSet<string> approved = new HashSet<string> ();

    public static PurchaseResult Purchase (string productId)
    {
        return approved.Remove (productId) ? PurchaseResult.Successful : PurchaseResult.Failed;
    }

    internal static void Approve (string productId)
    {
        approved.Add (productId);
    }
}
