/*
 * Holds the persisted player state: money totals, research levels, investors, rooms, timers and
 * settings, together with the rules that act on them. Prestige turns money into points with a
 * seventh root, and CashToPrestige and GainedPrestige build on it. PrestigeReset clears a round
 * and carries its money into the lifetime total. LoadUpgrades rebuilds the unowned upgrades from a
 * bundled JSON resource plus one auto-buy per room, sorts them by cost and numbers their levels.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public class SaveData
{
    private string upgradeDataFileName = "UpgradeData";

    public SaveData()
    {
        investors = new List<Investor>(Enum.GetValues(typeof(InvestorType)).Length);
        // The list was just built with a capacity equal to the number of investor types, so
        // Capacity serves as that count. Each type is cast from 0 upward.
        for (int i = 0; i < investors.Capacity; i++)
        {
            investors.Add(new Investor((InvestorType)i));
        }
    }

    private string upgradeDataPath { get { return "CostGenerationData/" + upgradeDataFileName; } }

    public TutorialPhase tutorialPhase;

    public bool askedToRate;

    public int randomEventCount;

    [SerializeField]
    public List<Upgrade> unownedUpgrades;

    public bool researching;

    public ResearchType research;

    // could also use ResearchType instead of int, and then an index
    public int synergy = -1;
    public int utility = -1;
    public int outsourcing = -1;
    public int marketing = -1;

    public double outsourcingMulti = 1;
    public double marketingMulti = 1;

    public int adBoosts = 0;
    public DateTime startedResearch = DateTime.MinValue;

    public CostMulti costMulti = CostMulti.OneTimes;

    /// <summary>
    /// amount of bonus Prestige we've got from purchases
    /// </summary>
    public double ExtraPrestige = 0d;

    /// <summary>
    /// Current spendable money
    /// </summary>
    public double money = 0d;

    /// <summary>
    /// All time money earned without prestige reset
    /// </summary>
    public double moneyThisRound = 0d;

    /// <summary>
    /// All time money earned with prestige reset
    /// </summary>
    public double AllTimeMoney = 0d;

    /// <summary>
    /// highest money in current session
    /// </summary>
    public double highestMoney = 0d;
    /// <summary>
    /// highest money in last session 
    /// </summary>
    public double highestMoneyPreviousRound = 0d;

    public DateTime adBoostDayBegin = DateTime.MinValue;
    // ad boost which will end, appended to current boosts
    public DateTime adBoostEnd = DateTime.MinValue;
    // ad boost which will begin, appended to current boosts
    public DateTime adBoostStart = DateTime.MinValue;

    public bool sfxMute;
    public bool musicMute;
    public Dictionary<ShopUpgrade, bool> ownedShopUpgrades = new Dictionary<ShopUpgrade, bool>();
    public List<Investor> investors;

    public DateTime timeLastOn;
    public DateTime timeRetrievedGem = DateTime.MinValue;
    public DateTime timeRetrieved30MinTimeWarp = DateTime.MinValue;
    public DateTime timeRetrievedHourTimeWarp = DateTime.MinValue;
    public bool notifications = true;

    public Dictionary<RoomType, RoomPlayerData> rooms = new Dictionary<RoomType, RoomPlayerData>();

    public bool CanRetrieveDailyGem {
        get {
            // True when a day has passed since the stored time, or when the clock now reads
            // earlier than it. The stored time is cleared as a side effect, and the default
            // MinValue counts as available.
            if (DateTime.Now < timeRetrievedGem || timeRetrievedGem.AddDays(1) < DateTime.Now) {
                timeRetrievedGem = DateTime.MinValue;
                return true;
            }
            return false;
        }
    }

    public bool CanRetrieveDaily30MinTimeWarp {
        get {
            if (DateTime.Now < timeRetrieved30MinTimeWarp || timeRetrieved30MinTimeWarp.AddDays(1) < DateTime.Now) {
                // A fresh half-hour window also clears the hour warp's time, so that one reads as
                // available too.
                timeRetrieved30MinTimeWarp = DateTime.MinValue;
                timeRetrievedHourTimeWarp = DateTime.MinValue;
                return true;
            }
            return false;
        }
    }

    public bool CanRetrieveDailyHourTimeWarp {
        get {
            if (DateTime.Now < timeRetrievedHourTimeWarp || timeRetrievedHourTimeWarp.AddDays(1) < DateTime.Now) {
                timeRetrievedHourTimeWarp = DateTime.MinValue;
                return true;
            }
            return false;
        }
    }

    public double CashToPrestige() {
        return CashToPrestige(AllTimeMoney);
    }

    public double CashToPrestige(double value) {
        // Extra prestige is added and every investor's CostTotal is subtracted. A negative result
        // returns 0.
        double gainedPrestige = Prestige(value);
        gainedPrestige = IcyUtils.Utilities.FixMassiveDouble(gainedPrestige + ExtraPrestige);
        foreach (Investor inv in investors) {
            gainedPrestige -= inv.CostTotal;
        }

        if (gainedPrestige < 0) {
            return 0;
        }

        return gainedPrestige;
    }

    public double GainedPrestige() {
        // Prestige of the combined total minus prestige already counted. A lifetime of 1e8 and a
        // round of 1.27e10 give 2 - 1 = 1.
        double gainedPrestige = IcyUtils.Utilities.FixMassiveDouble(Prestige(moneyThisRound + AllTimeMoney) - Prestige(AllTimeMoney));
        Debug.Log("this round gained: " + moneyThisRound + " + " + AllTimeMoney);
        Debug.Log("prestige gained: " + Prestige(moneyThisRound + AllTimeMoney));
        Debug.Log("prestige: " + Prestige(AllTimeMoney));
        if (gainedPrestige < 0) {
            return 0;
        }
        return gainedPrestige;
    }

    public static double Prestige(double val) {
        // Seventh root of money in units of 1e8, so 1e8 gives 1 and 1.28e10 gives 2.
        return IcyUtils.Utilities.FixMassiveDouble(Math.Pow(val / Math.Pow(10, 8), 0.142857142857142857142857142857));
    }

    public void ResetInvestors() {
        foreach (Investor inv in investors) {
            inv.count = 0;
        }
    }

    public void PrestigeReset() {
        synergy = -1;
        utility = -1;
        marketing = -1;
        outsourcing = -1;


        researching = false;
        research = ResearchType.None;

        startedResearch = DateTime.MinValue;

        // The round's money must go into AllTimeMoney before moneyThisRound is zeroed.
        AllTimeMoney += moneyThisRound;
        money = 0;
        // Keeps the larger of the two peaks.
        if (highestMoneyPreviousRound < highestMoney) {
            highestMoneyPreviousRound = highestMoney;
        }
        moneyThisRound = 0;

        // Iterates a copy of the keys so that assigning into rooms does not touch the key
        // collection being walked. Each room gets fresh player data.
        foreach (RoomType roomKey in rooms.Keys.ToList()) {
            rooms[roomKey] = new RoomPlayerData();
        }
    }

    /// <summary>
    /// Important to call on save data pickup, or prestige. LoadUpgrades depends on Player Data
    /// </summary>
    public void LoadUpgrades() {
        TextAsset jsonData = Resources.Load(upgradeDataPath) as TextAsset;
        string jsonNode = IcyUtils.Utilities.GetJSONNode("Items", jsonData.ToString());
        Debug.Log("got json node: " + jsonNode);
        // The Items node must be at least 50 characters long, or this Substring throws.
        Debug.Log("json end: " + jsonNode.Substring(jsonNode.Length - 50, 49));

        // Only the log lines use jsonNode. The upgrades are parsed from the full resource text.
        Upgrade[] upgradesArr = JsonHelper.FromJson<Upgrade>(jsonData.ToString());
        unownedUpgrades = IcyUtils.Utilities.ArrayToList<Upgrade>(upgradesArr);

        Debug.Log("unowned upgrades length: " + unownedUpgrades.Count);
        foreach (RoomType type in Enum.GetValues(typeof(RoomType)).Cast<RoomType>()) {
            Debug.Log("adding to unowned upgrades with: " + type.ToString());
            // Adds one auto-buy upgrade per room type, priced from the room's game data held by
            // PlayerData.
            Upgrade autoBuyUpgrade = new Upgrade {
                room_type = type,
                upgrade_type = UpgradeType.AutoBuy,
                upgrade_cost = PlayerData.Instance.GetRoomGameData(type).autoBuyCost
            };
            unownedUpgrades.Add(autoBuyUpgrade);
        }

        // OrderBy is stable, so upgrades of equal cost keep their file order, and that order then
        // decides their level numbers.
        unownedUpgrades = unownedUpgrades.OrderBy(x => x.upgrade_cost).ToList();

        SetUpUpgradeLevels();
    }

    private void SetUpUpgradeLevels() {
        var nextLevel = new Dictionary<RoomType, int>();

        foreach (RoomType type in Enum.GetValues(typeof(RoomType)).Cast<RoomType>()) {
            nextLevel.Add(type, 1);
        }

        foreach (Upgrade upgrade in unownedUpgrades) {
            // Auto-buy entries get no level and don't advance the count. Every other upgrade's
            // room_type must be a defined RoomType, or the lookup throws.
            if (upgrade.upgrade_type == UpgradeType.AutoBuy) { continue; }
            upgrade.level = nextLevel[upgrade.room_type];
            // Upgrades are numbered per room in cost order, so one room's upgrades costing 10, 50
            // and 200 get levels 1, 2 and 3.
            nextLevel[upgrade.room_type] += 1;
        }
    }
}
