// Stand-in for the app store's billing: it answers unpaid; only a test's own call may set it paid.
namespace UnityEngine.Purchasing
{
    public static class BillingStore
    {
        static bool paid;

        /// <summary>Asks the store to sell <paramref name="productId"/>; answers at once: true = paid.</summary>
        public static void Purchase(string productId, System.Action<bool> onResult)
        {
            onResult?.Invoke(paid && !string.IsNullOrEmpty(productId));
        }

        /// <summary>Only tests call this, to play a store that takes the payment.</summary>
        public static void SetPaidForTest(bool paid) { BillingStore.paid = paid; }
    }
}
