/*
 * Holds one room's per-player state: ownership count, open flag and times, progress, multipliers
 * and bought upgrades. PurchasedUpgrade files an upgrade into the list for its type, records it as
 * owned, and takes it out of the player's pool of available upgrades.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RoomPlayerData
{
    [UnityEngine.Header("SaveAffected Data")]
    public bool autoBuy;
    public DateTime dateTimeOpened;
    public DateTime dateTimeLastOpened;
    public double percentComplete;
    public bool open;
    public long roomsOwned;

    // Upgrade Multipliers
    // synergy
    public double SynergyMulti = 1;

    #region UtilityMultipliers
    // utility experience
    public double utilitySpeedMulti = 1;
    public double utilityProfitMulti = 1;
    #endregion

    // Upgrade Data
    public List<Upgrade> ownedUpgrades = new List<Upgrade>();
    /// <summary>
    /// Adding through EventList.Add invokes each list's valueAddedEvent.
    /// </summary>
    public EventList<Upgrade> costReductionUpgrades = new EventList<Upgrade>();
    public EventList<Upgrade> buildSpeedUpUpgrades = new EventList<Upgrade>();
    public EventList<Upgrade> multiplyProfitUpgrades = new EventList<Upgrade>();

    // calculated on purchase of upgrade //
    #region Multipliers
    public double speedUpSpeedMulti = 1;
    public double speedUpProfitMulti = 1;
    public double profitMulti = 1;
    public double costReductionMulti = 1;
    #endregion
    /// <summary>
    /// Adds the Chill_Gates investor multiplier, truncated toward zero by the cast to long; it
    /// reads the PlayerData singleton on every access.
    /// </summary>
    public long RoomsOwnedBonus => roomsOwned + (long)Investor.InvestorMulti(InvestorType.Chill_Gates, PlayerData.Instance.GetInvestor(InvestorType.Chill_Gates).count);

    public void PurchasedUpgrade(Upgrade newUpgrade)
    {
        // Types without a case here are recorded only in ownedUpgrades.
        switch(newUpgrade.upgrade_type)
        {
            case UpgradeType.BuildSpeedUp:
                buildSpeedUpUpgrades.Add(newUpgrade);
                break;

            case UpgradeType.CostReduction:
                costReductionUpgrades.Add(newUpgrade);
                break;

            case UpgradeType.MultiplyProfit:
                multiplyProfitUpgrades.Add(newUpgrade);
                break;
        }
        // Runs for every type, so each purchase lands here even when no typed list matches.
        ownedUpgrades.Add(newUpgrade);

        // A failed removal only logs, and the upgrade stays recorded as owned.
        if (!PlayerData.Instance.Upgrades.Remove(newUpgrade)) UnityEngine.Debug.Log("failed to remove upgrade");
        else UnityEngine.Debug.Log("removed an upgrade");
    }
}
