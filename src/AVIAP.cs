/*
 * Describes one in-app product and records ownership of non-consumables as a PlayerPrefs flag
 * keyed by "AVPurchase" plus its Android SKU, so ownership persists between sessions.
 */
using UnityEngine;
using System;

public partial class PluginInterface
{
    [Serializable]
    public class AVIAP
    {
        public IAPKey KeyEnum;
        public string name;
        public string displayName;
        public string androidSKU;
        public string iOSSKU;
        public string amazonSKU;
        public string amazonUGSKU;
        public Action onPurchase;
        public bool consumable;
        public string price;
        public int amount;

        public string Sku
        {
            // Returns the name, the same identifier LoadSKUS maps to the Google SKU.
            get { return name; }
        }

        public void Purchase()
        {
            // Consumables always reach onPurchase, because HasBeenPurchased returns false for
            // them.
            if (!HasBeenPurchased())
            {
                onPurchase();
            }
            PlayerPrefs.SetInt("AVPurchase" + androidSKU, 1);
        }

        public bool HasBeenPurchased()
        {
            if (consumable)
            {
                return false;
            }
            return PlayerPrefs.GetInt("AVPurchase" + androidSKU, 0) == 1;
        }
    }
}
