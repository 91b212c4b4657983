/*
 * Serializable record of one upgrade for a room type, holding its level, kind, base cost and
 * value. Upgrade_Cost lowers the stored base cost using the player's investor count and two
 * purchases, and UpgradeDescription turns the kind and value into display text.
 */
using UnityEngine;
using System;

[Serializable]
public class Upgrade
{
    public int level;
    public UpgradeType upgrade_type;

    public RoomType room_type;
    public double upgrade_cost;
    // Percentage, Decimal
    public float value;
    public Upgrade()
    {
    }

    /// <summary>
    /// Base cost is divided by the investor factor, then by 100 with the MegaCheap shop upgrade and
    /// by 2 with the MakeItRain purchase; 1000 with a factor of 1 and both owned gives 5.
    /// </summary>
    public double Upgrade_Cost { get { return upgrade_cost / Investor.InvestorMulti(InvestorType.Elon_Tusk, PlayerData.Instance.GetInvestor(InvestorType.Elon_Tusk).count) / (PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.MegaCheap) ? 100 : 1) / (IAPContainer.Instance.IsPurchased(IAPKey.MakeItRain) ? 2 : 1); } }

    public string name { get { return Room.RoomTypeToString(room_type); } }

    /// <summary>
    /// Manager upgrades show a fixed label instead of a level number.
    /// </summary>
    public string Level { get { return upgrade_type == UpgradeType.AutoBuy ? "MANAGER" : "LVL " + level; } }

    /// <summary>
    /// returns a description for a room data to be displayed in the room info's text box
    /// </summary>
    /// <param name="uData"></param>
    /// <returns></returns>
    public static string UpgradeDescription(Upgrade uData)
    {
        switch (uData.upgrade_type)
        {
            case UpgradeType.AutoBuy:
                return "AUTO CLICKER";
            case UpgradeType.BuildSpeedUp:
                return uData.value + "% FASTER PROFITS";
            case UpgradeType.CostReduction:
                return uData.value + "% CHEAPER ROOMS";
            case UpgradeType.MultiplyProfit:
                return "PROFIT X" + uData.value;
            // Any upgrade type not listed shows no text.
            default:
                return string.Empty;
        }
    }
}
