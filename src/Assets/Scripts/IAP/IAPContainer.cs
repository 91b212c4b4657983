/*
 * Builds the table of in-app purchases on the first Awake and hands the whole list to the billing
 * plug-in before creating it. Each entry's Android SKU is the package name, a dot and the product
 * name. Other code looks entries up by IAPKey to read them, check ownership or ask billing to buy.
 * A bought gem pack credits its amount of gems and launches a gem-flying animation, while the
 * other purchases only log.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game's in-app purchases, hands them to billing and answers whether one is owned
/// </summary>
public class IAPContainer : MonoBehaviour
{
    private static IAPContainer instance;
    public static IAPContainer Instance { get { return instance; } }

    [Header("Gem fly animation")]
    [SerializeField] private GameObject gemSpawner;
    [SerializeField] private Transform gemSpawnParent;

    private Dictionary<IAPKey, PluginInterface.AVIAP> iaps = new Dictionary<IAPKey, PluginInterface.AVIAP>();

    private void Awake()
    {
        // A second copy destroys itself and returns, so only the first adds the products and
        // creates billing.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        AddIAP(IAPKey.RemoveAds, "remove_ads", "REMOVE ADS", false, 0);
        AddIAP(IAPKey.MakeItRain, "make_it_rain", "MAKE IT RAIN", false, 0);
        AddIAP(IAPKey.GreedIsGood, "greed_is_good", "GREED IS GOOD", false, 0);
        AddIAP(IAPKey.Gems10, "gems_10", "10 GEMS", true, 10);
        AddIAP(IAPKey.Gems60, "gems_60", "60 GEMS", true, 60);
        AddIAP(IAPKey.Gems150, "gems_150", "150 GEMS", true, 150);
        AddIAP(IAPKey.Gems400, "gems_400", "400 GEMS", true, 400);
        AddIAP(IAPKey.Gems1000, "gems_1000", "1000 GEMS", true, 1000);

        // A copy of the entries, all added above, taken before billing is created.
        PluginInterface.products = new List<PluginInterface.AVIAP>(iaps.Values);
        PluginInterface.BillingInstance.Create();
    }

    private void AddIAP(IAPKey key, string name, string displayName, bool consumable, int amount)
    {
        var iap = new PluginInterface.AVIAP
        {
            KeyEnum = key,
            name = name,
            displayName = displayName,
            androidSKU = PluginInterface.GetPackageName() + "." + name,
            consumable = consumable,
            price = string.Empty,
            amount = amount
        };
        // The lambda captures the entry, so a consumable pack credits iap.amount as it stands at
        // purchase time, e.g. 60 gems for gems_60.
        iap.onPurchase = consumable ? (System.Action)(() => OnPurchaseGem(iap.amount)) : () => Debug.Log("purchased " + iap.displayName);
        // Add throws on a duplicate key, so each IAPKey can be added only once.
        iaps.Add(key, iap);
    }

    public PluginInterface.AVIAP GetIAP(IAPKey key)
    {
        // Throws KeyNotFoundException for a key never added; Awake adds all eight.
        return iaps[key];
    }

    public bool IsPurchased(IAPKey key)
    {
        return iaps[key].HasBeenPurchased();
    }

    public void RequestPurchase(IAPKey key)
    {
        PluginInterface.BillingInstance.RequestPurchase(GetIAP(key));
    }

    public void OnPurchaseGem(int count)
    {
        PlayerData.Instance.GetGems(count);
        Instantiate(gemSpawner, gemSpawnParent).GetComponent<CashFlyToTop>().StartSpawningGems(count);
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
