/// <summary>
/// Names five shop upgrades, numbered 0 to 4 in the listed order.
/// </summary>
public enum ShopUpgrade
{
    Prestigious,
    UpgradeComplete,
    CheapApartments,
    MegaCheap,
    Geek
}
