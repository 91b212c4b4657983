// Stand-in for the OpenIAB billing plug-in (OnePF): what the store sells and what the player owns.
using System.Collections.Generic;

namespace OnePF
{
    public class Inventory
    {
        readonly List<SkuDetails> skus = new List<SkuDetails>();
        readonly List<Purchase> purchases = new List<Purchase>();

        internal void AddSkuDetails(SkuDetails details)
        {
            skus.Add(details);
        }

        public List<SkuDetails> GetAllAvailableSkus()
        {
            return new List<SkuDetails>(skus);
        }

        public List<Purchase> GetAllPurchases()
        {
            return new List<Purchase>(purchases);
        }

        public override string ToString()
        {
            return "{purchases: [" + string.Join(", ", purchases) + "], skus: [" + string.Join(", ", skus) + "]}";
        }
    }

    public class SkuDetails
    {
        public string Sku { get; private set; }
        public string Price { get; private set; }

        public SkuDetails(string sku, string price)
        {
            Sku = sku;
            Price = price;
        }

        public override string ToString()
        {
            return "{Sku: " + Sku + ", Price: " + Price + "}";
        }
    }

    public class Purchase
    {
        public string Sku { get; private set; }

        internal Purchase(string sku)
        {
            Sku = sku;
        }

        public override string ToString()
        {
            return "{Sku: " + Sku + "}";
        }
    }
}
