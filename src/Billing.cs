/*
 * Connects the static products list to OpenIAB for the Google store. Create maps each product name
 * to its Android SKU and then initialises OpenIAB, while OnEnable subscribes the handlers that
 * receive its results. When billing is reported as supported, the inventory query fills in prices
 * and reconciles purchases the store knows about. Non-consumables are granted through
 * AVIAP.Purchase straight away, whereas consumables are consumed first and granted only in the
 * consume-success handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using OnePF;
public partial class PluginInterface
{
    public class Billing : MonoBehaviour
    {
        /// <summary>
        /// Set only in OnBillingSupportedEvent; until then, RestorePurchases and RequestPurchase do
        /// nothing apart from logging.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// The products list must be filled before this call, because LoadSKUS reads it once and
        /// the SKU mappings are registered before OpenIAB.init runs.
        /// </summary>
        public void Create()
        {
            LoadSKUS();
            LoadOptions();

            Debug.Log("AV IAP Create");
            
        }

        public void RestorePurchases()
        {
            // Restored items arrive through OnRestoreEvent, which matches them against product
            // names.
            if (isInitialized) OpenIAB.restoreTransactions();
        }

        public void RequestPurchase(AVIAP product)
        {
            if (isInitialized)
            {
                Debug.Log("AV IAP Request purchase:" + product.name );
                // Buys by Android SKU with an empty string as the second argument; the result
                // comes back through OnPurchaseSucceededEvent or OnPurchaseFailedEvent.
                OpenIAB.purchaseProduct(product.androidSKU, string.Empty);
            }
            else
            {
                Debug.Log("AV IAP no inited");
            }
        }


        void OnApplicationPause(bool p)
        {

        }

        /// <summary>
        /// Handlers are attached while the component is enabled, so store events raised after that
        /// point reach this instance.
        /// </summary>
        void OnEnable()
        {
            Debug.Log("AV IAP Enable");
            OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
            OpenIABEventManager.transactionRestoredEvent += this.OnRestoreEvent;
            
        }

        void OnDisable()
        {
            Debug.Log("AV IAP Disable");
            OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumeSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumeFailedEvent;
        }

        private void LoadOptions()
        {
            var opt = new Options();
            // Timeouts are in milliseconds: 20000 allows 20 seconds for inventory checks and 10000
            // allows 10 seconds for store discovery.
            opt.checkInventoryTimeoutMs = 20000;
            opt.discoveryTimeoutMs = 10000;
            opt.checkInventory = false;
            opt.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
            // Google is listed as both the preferred store and the only available store.
            opt.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
            opt.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
            // Store keys
            opt.storeKeys = new Dictionary<string, string>
            {
                { OpenIAB_Android.STORE_GOOGLE, PluginInterface.GetKey("Billing/AndroidStoreKey") },
            };
		    opt.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
            // Called last, so every option and SKU mapping is already in place; the outcome
            // arrives as a billing supported or not supported event.
            OpenIAB.init(opt);
            Debug.Log("AV IAP LoadOptions");
        }

        private void LoadSKUS()
        {
            foreach (var product in products)
            {
                // Products without an Android SKU get no mapping.
                if (product.androidSKU != null)
                {
                    OpenIAB.mapSku(product.name, OpenIAB_Android.STORE_GOOGLE, product.androidSKU);
                }
            }
        }

        void OnBillingSupportedEvent()
        {
            Debug.Log("AV IAP OnBillingSupported");
            // The query gets one SKU per product in list order; for example, three products
            // produce a three-entry array.
            isInitialized = true;
            string[] skus = new string[products.Count];
            for (int i = 0; i < skus.Length; i++)
            {
                skus[i] = products[i].androidSKU;
            }
            OpenIAB.queryInventory(skus);

        }

        void OnBillingNotSupportedEvent(string error)
        {
            Debug.Log("AV IAP not supported " + error);
        }

        void OnQueryInventorySucceededEvent(Inventory inventory)
        {
            Debug.Log("AV IAP OnQueryInventorySucceededEvent");
            // A null inventory leaves prices and purchase flags unchanged.
            if (inventory != null)
            {
                Debug.Log(inventory.ToString());

                // Grab the prices of our products
                var details = inventory.GetAllAvailableSkus();

                // Every available SKU is compared with every product name, and each match copies
                // the store's price string onto the product.
                foreach (var d in details)
                {
                    foreach (var p in products)
                    {
                        if (p.name.Equals(d.Sku))
                        {
                            p.price = d.Price;
                        }
                    }
                }

                // Check if we haven't recorded any purchases for some reason
                var purchases = inventory.GetAllPurchases();

                foreach (var p in purchases)
                {
                    foreach (var product in products)
                    {
                        // Find the product in the list that relates to this purchase
                        if (product.name == p.Sku)
                        {
                            // Store the purchase
                            if (product.consumable)
                            {
                                // Consuming leads to OnConsumeSucceededEvent, which is where the
                                // item is actually granted.
                                OpenIAB.consumeProduct(p);
                            }
                            else
                            {
                                if (!product.HasBeenPurchased())
                                {
                                    // Make sure we mark this product as purchased
                                    Debug.Log("purchasing product : " + product.displayName);
                                    product.Purchase();
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// On failure, prices keep their earlier values and isInitialized stays true.
        /// </summary>
        void OnQueryInventoryFailedEvent(string error)
        {

        }

        void OnRestoreEvent(string purchase)
        {
            Debug.Log("RESTORE " + purchase);
            foreach (var product in products)
            {
                // Purchase fires onPurchase only if the product is not already flagged, then sets
                // the flag.
                if (product.name == purchase)
                {
                    product.Purchase();
                }
            }
        }

        void OnPurchaseSucceededEvent(Purchase purchase)
        {
            Debug.Log("AV IAP OnPurchaseSucceededEvent: " + purchase.Sku);
            foreach (var product in products)
            {
                Debug.Log("attempt match: " + product.name + " : " + product.Sku);
                // product.Sku is the product name, so the purchase SKU is being compared with
                // names.
                if (product.Sku.Equals(purchase.Sku))
                {
                    // The label is the current time in the short time pattern, and the value is 0.
                    GoogleAnalyticsInstance.LogEvent("Purchased IAP", "IAP Bought - " + (product.name), string.Format("{0:t}", DateTime.Now), 0);
                    // A consumable is granted only after the consume succeeds, while a
                    // non-consumable is granted and flagged here.
                    if (product.consumable)
                    {
                        OpenIAB.consumeProduct(purchase);
                    }
                    else
                    {
                        product.Purchase();
                    }
                }
            }
        }

        void OnPurchaseFailedEvent(int errorCode, string error)
        {
            // A failed purchase grants nothing and writes no flag.
            Debug.Log("AV IAP OnPurchaseFailedEvent: " + error);
        }

        void OnConsumeSucceededEvent(Purchase purchase)
        {
            Debug.Log("AV IAP OnConsumeSucceededEvent");
            foreach (var product in products)
            {
                if (product.Sku == purchase.Sku)
                {
                    // Calls onPurchase directly rather than Purchase, so no PlayerPrefs flag is
                    // written and the grant repeats on every successful consume.
                    product.onPurchase();
                }
            }
            Debug.Log("Consume Success" + purchase);
        }

        /// <summary>
        /// A failed consume grants nothing, because onPurchase runs only on success.
        /// </summary>
        void OnConsumeFailedEvent(string error)
        {

        }
    }
}
