// Stand-in for the OpenIAB billing plug-in (OnePF): the store answers unpaid unless a test approves the next purchase,
// and consumes or restores only the purchases it issued.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public static class OpenIAB
    {
        const int ErrorItemUnavailable = 4;
        const int ErrorUnpaid = 6;

        static readonly Dictionary<string, Dictionary<string, string>> toStore = new Dictionary<string, Dictionary<string, string>>();
        static readonly Dictionary<string, Dictionary<string, string>> fromStore = new Dictionary<string, Dictionary<string, string>>();
        static string store = OpenIAB_Android.STORE_GOOGLE;
        static int approvedPurchases;
        static readonly List<Purchase> issued = new List<Purchase>();

        // Test only: the store confirms payment for the next purchase (each call approves one).
        public static void ApproveNextPurchase()
        {
            approvedPurchases++;
        }

        public static void init(Options options)
        {
            if (options == null)
            {
                OpenIABEventManager.RaiseBillingNotSupported("No options");
                return;
            }
            store = FirstStore(options.prefferedStoreNames, options.availableStoreNames) ?? FirstStore(options.availableStoreNames, null) ?? OpenIAB_Android.STORE_GOOGLE;
            OpenIABEventManager.RaiseBillingSupported();
        }

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            Map(toStore, storeName)[sku] = storeSku;
            Map(fromStore, storeName)[storeSku] = sku;
        }

        public static void queryInventory(string[] skus)
        {
            var inventory = new Inventory();
            foreach (var storeSku in skus ?? new string[0])
            {
                string sku = GameSku(storeSku);
                if (sku != null)
                {
                    // Every item gets the fixed price text PRICE and no owned purchases are
                    // listed, unlike OpenIAB, whose inventory carries the store's prices and the
                    // user's purchases.
                    inventory.AddSkuDetails(new SkuDetails(sku, "PRICE"));
                }
            }
            OpenIABEventManager.RaiseQueryInventorySucceeded(inventory);
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            string gameSku = GameSku(sku);
            if (gameSku == null)
            {
                OpenIABEventManager.RaisePurchaseFailed(ErrorItemUnavailable, "Item unavailable: " + sku);
                return;
            }
            // No payment screen opens in this stub: a purchase fails as unpaid unless
            // ApproveNextPurchase was called, while OpenIAB starts the store's own purchase flow.
            if (approvedPurchases == 0)
            {
                OpenIABEventManager.RaisePurchaseFailed(ErrorUnpaid, "unpaid");
                return;
            }
            approvedPurchases--;
            var purchase = new Purchase(gameSku);
            issued.Add(purchase);
            OpenIABEventManager.RaisePurchaseSucceeded(purchase);
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (!issued.Remove(purchase))
            {
                OpenIABEventManager.RaiseConsumePurchaseFailed("Not owned: " + purchase);
                return;
            }
            OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase);
        }

        // Each purchase issued and not consumed is owned, and restored.
        public static void restoreTransactions()
        {
            foreach (var purchase in issued.ToArray())
            {
                OpenIABEventManager.RaiseTransactionRestored(purchase.Sku);
            }
        }

        // The host starts over: no approvals, no purchases, no sku maps, no listeners.
        internal static void Reset()
        {
            approvedPurchases = 0;
            issued.Clear();
            toStore.Clear();
            fromStore.Clear();
            OpenIABEventManager.Reset();
        }

        static Dictionary<string, string> Map(Dictionary<string, Dictionary<string, string>> maps, string storeName)
        {
            Dictionary<string, string> map;
            if (!maps.TryGetValue(storeName, out map))
            {
                map = new Dictionary<string, string>();
                maps[storeName] = map;
            }
            return map;
        }

        // The game's name for a store sku (or the name itself when the game passed it).
        static string GameSku(string sku)
        {
            if (sku == null)
            {
                return null;
            }
            string gameSku;
            if (Map(fromStore, store).TryGetValue(sku, out gameSku))
            {
                return gameSku;
            }
            return Map(toStore, store).ContainsKey(sku) ? sku : null;
        }

        static string FirstStore(string[] names, string[] allowed)
        {
            foreach (var name in names ?? new string[0])
            {
                if (name != null && (allowed == null || Array.IndexOf(allowed, name) >= 0))
                {
                    return name;
                }
            }
            return null;
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }
}
