/// <summary>
/// Keys the eight in-app purchases: three non-consumable, then five consumable gem packs.
/// </summary>
public enum IAPKey
{
    RemoveAds,
    MakeItRain,
    GreedIsGood,
    Gems10,
    Gems60,
    Gems150,
    Gems400,
    Gems1000
}
