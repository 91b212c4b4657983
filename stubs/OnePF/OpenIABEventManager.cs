// Stand-in for the OpenIAB billing plug-in (OnePF): the events the store answers with, raised at once.
using System;

namespace OnePF
{
    /// <summary>
    /// Unlike OnePF's manager, a MonoBehaviour fed by the plug-in, this static class fires events
    /// only through its Raise methods.
    /// </summary>
    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        /// <summary>
        /// No method here raises this event, so a failed inventory query is never reported.
        /// </summary>
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> transactionRestoredEvent;

        internal static void Reset()
        {
            billingSupportedEvent = null;
            billingNotSupportedEvent = null;
            queryInventorySucceededEvent = null;
            queryInventoryFailedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
            transactionRestoredEvent = null;
        }

        internal static void RaiseBillingSupported()
        {
            billingSupportedEvent?.Invoke();
        }

        internal static void RaiseBillingNotSupported(string error)
        {
            billingNotSupportedEvent?.Invoke(error);
        }

        internal static void RaiseQueryInventorySucceeded(Inventory inventory)
        {
            queryInventorySucceededEvent?.Invoke(inventory);
        }

        internal static void RaisePurchaseSucceeded(Purchase purchase)
        {
            purchaseSucceededEvent?.Invoke(purchase);
        }

        internal static void RaisePurchaseFailed(int errorCode, string error)
        {
            purchaseFailedEvent?.Invoke(errorCode, error);
        }

        internal static void RaiseConsumePurchaseSucceeded(Purchase purchase)
        {
            consumePurchaseSucceededEvent?.Invoke(purchase);
        }

        internal static void RaiseConsumePurchaseFailed(string error)
        {
            consumePurchaseFailedEvent?.Invoke(error);
        }

        internal static void RaiseTransactionRestored(string sku)
        {
            transactionRestoredEvent?.Invoke(sku);
        }
    }
}
