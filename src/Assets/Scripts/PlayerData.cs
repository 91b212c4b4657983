/*
 * Holds the player's SaveData and gives the rest of the game access to it through properties and
 * methods that change it. On Awake the first instance registers itself, loads room and
 * upgrade-name JSON from Resources, loads the binary save (or builds a fresh one), fills in
 * missing investors, recomputes research multipliers and shows the profit earned while away; any
 * later copy destroys its own GameObject. Each frame, Update tracks the highest money reached and
 * recomputes a research multiplier when its bonus level changes. LateUpdate then expires ad-boost
 * state and stamps timeLastOn. Gems are kept in PlayerPrefs under "gems", apart from SaveData, and
 * saving happens on focus loss, pause, destroy, prestige reset and data reset.
 */
using UnityEngine;
using System.IO;
using IcyUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using PopUps;
using UnityEngine.SceneManagement;
using Notifications;

public class PlayerData : MonoBehaviour
{
    /// <summary>
    /// The serialized value is replaced by LoadGameData during Awake, so what the inspector holds
    /// does not outlive startup.
    /// </summary>
    [SerializeField]
    private SaveData saveData;

    #region instance
    /// <summary>
    /// Set by the first Awake and cleared only in that same object's OnDestroy; it is null before
    /// any Awake has run.
    /// </summary>
    private static PlayerData instance;
    public static PlayerData Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion


    #region Daily Rewards
    /// <summary>
    /// Hours added to adBoostEnd by each AddToAdBoost call.
    /// </summary>
    public const float AdBoostLength = 3f;
    /// <summary>
    /// Compared with saveData.adBoosts, which counts ads in the current 24-hour window; 8 ads at 3
    /// hours each allow up to 24 boosted hours per window.
    /// </summary>
    public const float AdBoostMaxPerDay = 8f;
    public bool CanGetDailyGem { get { return saveData.CanRetrieveDailyGem; } }
    public void RetrievedDailyGem() { saveData.timeRetrievedGem = DateTime.Now; }

    public bool CanGetDaily30MinTimeWarp { get { return saveData.CanRetrieveDaily30MinTimeWarp; } }
    public void RetrievedDaily30MinTimeWarp() { saveData.timeRetrieved30MinTimeWarp = DateTime.Now; }

    public bool CanGetDailyHourTimeWarp { get { return saveData.CanRetrieveDailyHourTimeWarp; } }
    public void RetrievedDailyHourTimeWarp() { saveData.timeRetrievedHourTimeWarp = DateTime.Now; }

    public bool AdBoostMaxedOut { get { return saveData.adBoosts >= AdBoostMaxPerDay; } }

    /// <summary>
    /// Measured from when the 30-minute warp was last claimed, plus one day. Claimed 20 hours ago
    /// gives 14400 seconds; the value goes negative once the day has passed.
    /// </summary>
    public double SecondsUntilNextTimeWarp { get { return saveData.timeRetrieved30MinTimeWarp.AddDays(1).Subtract(DateTime.Now).TotalSeconds; } }
    #endregion

    #region Random Event
    public int RandomEventCount { get { return saveData.randomEventCount; } set { saveData.randomEventCount = value; } }
    #endregion

    #region Speech Bubble

    /// <summary>
    /// Sums live Room components rather than saved data, so it counts only rooms in the current
    /// scene's list.
    /// </summary>
    public int SpeechBubbles { get { return gameRooms.Select(room => room.speechBubbleCount).Sum(); } }

    public void SpawnSpeechBubble()
    {
        // Only rooms whose CanSpawnSpeechBubble is true take part in the random pick.
        var eligibleRooms = GameRooms.Where(room => room.CanSpawnSpeechBubble);
        Room eligibleRoom = eligibleRooms.ToArray().RandomArrayElement();
        // Returns without spawning when no room was picked.
        if (eligibleRoom == null)
            return;
        eligibleRoom.SpawnSpeechBubble();
    }

    #endregion

    /// <summary>
    /// Adds up RoomsOwnedBonus over every saved room entry.
    /// </summary>
    public long TotalRooms { get { return saveData.rooms.Select(o => o.Value.RoomsOwnedBonus).Sum(); } }

    public TimeSpan timePlayed = new TimeSpan(0);

    /// <summary>
    /// Static per-room game data from the roomsData JSON, filled by LoadGameJson. It is separate
    /// from saveData.rooms, which holds the player's progress per room.
    /// </summary>
    private Dictionary<RoomType, RoomGameData> roomDataDictionary = new Dictionary<RoomType, RoomGameData>();

    [SerializeField]
    private List<Room> gameRooms;
    public List<Room> GameRooms { get { return gameRooms; } }

    /// <summary>
    /// Points at the same Investor objects stored in saveData.investors, so changing a count here
    /// changes the saved list. LoadMissingInvestors fills it, and it must be empty before that call
    /// because it uses Add.
    /// </summary>
    private Dictionary<InvestorType, Investor> InvestorsDict = new Dictionary<InvestorType, Investor>();


    #region Tutorial
    public TutorialPhase TutorialPhase { get { return saveData.tutorialPhase; } }

    public void ChangeTutorialPhase(TutorialPhase newPhase)
    {
        saveData.tutorialPhase = newPhase;
        // Logs the new phase together with a short-time timestamp.
        PluginInterface.GoogleAnalyticsInstance.LogEvent("Tutorial", "Changed to Phase: " + newPhase.ToString(), string.Format("{0:t}", DateTime.Now), 0);
    }
    #endregion


    #region notifications
    /// <summary>
    /// Turning this off cancels pending native notifications right away; turning it on only stores
    /// the flag.
    /// </summary>
    public bool notificationsToggle
    {
        get
        {
            return saveData.notifications;
        }
        set
        {
            saveData.notifications = value;
            if (!saveData.notifications)
            {
                PluginInterface.NativeInstance.CancelNotifications();
            }
        }
    }


    /// <summary>
    /// Only stores the flag; the audio mixer is muted from these flags in LoadGameData.
    /// </summary>
    public bool sfxMute
    {
        get
        {
            return saveData.sfxMute;
        }
        set
        {
            saveData.sfxMute = value;
        }
    }

    public bool musicMute
    {
        get
        {
            return saveData.musicMute;
        }
        set
        {
            saveData.musicMute = value;
        }
    }

    public bool AskedToRate { get { return saveData.askedToRate; } set { saveData.askedToRate = value; } }

    #endregion

    #region Investor
    private int investorCount { get { return Enum.GetValues(typeof(InvestorType)).Length; } }

    /// <summary>
    /// Compares the next level's cost with current Prestige and, if it is affordable, raises the
    /// count. GetInvestor returns null for unknown types, but LoadMissingInvestors adds every enum
    /// value, so each type has an entry.
    /// </summary>
    public bool PurchaseInvestor(InvestorType t)
    {
        if (GetInvestor(t).CostForNextLevel > Prestige)
            return false;

        InvestorsDict[t].count++;
        return true;
    }
    #endregion

    #region Prestige
    /// <summary>
    /// True when counting this round's money raises prestige by more than one whole point. For
    /// example, 10.2 from all-time money and 11.5 with the round included gives 10.5 &gt; 10.2, so
    /// the result is true.
    /// </summary>
    public bool PrestigeHasIncreased { get { return SaveData.Prestige(saveData.AllTimeMoney + saveData.moneyThisRound) - 1f > SaveData.Prestige(saveData.AllTimeMoney); } }
    public double BasePrestige { get { return Math.Floor(SaveData.Prestige(saveData.AllTimeMoney)); } }
    public double Prestige { get { return saveData.CashToPrestige(); } }
    /// <summary>
    /// Ratio of next-round prestige to current prestige, as a speed multiplier. The Prestigious
    /// upgrade adds 0.25 per prestige point once Prestige exceeds 1; for example, Prestige 4 gives
    /// a multiplier of 2.
    /// </summary>
    public double PrestigeSpeedIncrease
    {
        get
        {
            var prestigiousMulti = 1 + (Instance.OwnsShopUpgrade(ShopUpgrade.Prestigious) && Instance.Prestige > 1f ? .25 * Instance.Prestige : 0);

            // With no prestige yet, a ratio would divide by zero, so each point to be gained adds
            // 1% instead. PrestigeNextRound 50 with no bonuses gives 1.5.
            if (Prestige == 0)
            {
                var icebergBonus = 1 + Investor.InvestorMulti(InvestorType.Marc_Iceberg, GetInvestor(InvestorType.Marc_Iceberg).count) * .01f;
                var prestigeGain = PrestigeNextRound * prestigiousMulti * icebergBonus;
                return 1f + (prestigeGain * .01);
            }

            // Both sides of the ratio use the same multipliers, so those multipliers matter only
            // through FixMassiveDouble's handling of large values.
            var icebergMulti = 1 + Investor.InvestorMulti(InvestorType.Marc_Iceberg, GetInvestor(InvestorType.Marc_Iceberg).count) * .01f;
            var currentPrestige = Utilities.FixMassiveDouble(Prestige) * icebergMulti * prestigiousMulti;
            var nextRoundPrestige = Utilities.FixMassiveDouble(PrestigeNextRound) * icebergMulti * prestigiousMulti;
            return nextRoundPrestige / currentPrestige;
        }
    }
    /// <summary>
    /// Prestige earned from all-time money plus this round's money, rounded down to whole points.
    /// </summary>
    public double PrestigeNextRound { get { return Math.Floor(Utilities.FixMassiveDouble(saveData.CashToPrestige(Utilities.FixMassiveDouble(saveData.moneyThisRound + saveData.AllTimeMoney)))); } }
    public double GainedPrestige { get { return Math.Floor(saveData.GainedPrestige()); } }
    public double ExtraPrestige { get { return Math.Floor(saveData.ExtraPrestige); } }
    /// <summary>
    /// FixMassiveDouble is applied to the sum so that repeated additions pass through it.
    /// </summary>
    public void AddExtraPrestige(double extra) { saveData.ExtraPrestige = Utilities.FixMassiveDouble(saveData.ExtraPrestige + extra); }
    /// <summary>
    /// Wraps ClaimPrestigeWithGems for callers that need no return value; the rate-me popup is
    /// shown whether or not the claim succeeded.
    /// </summary>
    public void ClaimPrestigeWithGemNoBool()
    {
        ClaimPrestigeWithGems();
        PopUpManager.Instance.DisplayRateMe();
    }
    /// <summary>
    /// Claims only when this round's money exceeds all-time money: all-time 100 with round 150
    /// becomes all-time 250 and round 0, while a round of 80 changes nothing and returns false.
    /// Money and the scene are left untouched.
    /// </summary>
    public bool ClaimPrestigeWithGems()
    {
        if (saveData.moneyThisRound > saveData.AllTimeMoney)
        {
            saveData.AllTimeMoney += saveData.moneyThisRound;
            saveData.moneyThisRound = 0;
            if (saveData.highestMoneyPreviousRound < saveData.highestMoney)
                saveData.highestMoneyPreviousRound = saveData.highestMoney;

            return true;
        }
        return false;
    }

    /// <summary>
    /// The bonus is computed before saveData.PrestigeReset so it is based on this round's values.
    /// It is 20% of next-round prestige with a floor of 1, so 50 gives 10 and 3 gives 1. The method
    /// saves, then reloads the active scene by build index.
    /// </summary>
    public void PrestigeReset(bool boost)
    {
        var extra = boost ? Math.Max(1f, PrestigeNextRound * .20f) : 0;
        saveData.PrestigeReset();
        saveData.LoadUpgrades();
        saveData.ExtraPrestige += extra;
        PluginInterface.GoogleAnalyticsInstance.LogEvent("Prestige", string.Format("{0:N}", Prestige), string.Format("{0:t}", DateTime.Now), 0);
        SavePlayerData();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    #endregion

    #region UpgradeNames
    /// <summary>
    /// Keyed by the room type name joined directly to the upgrade type name, with no separator;
    /// GetName builds the same key.
    /// </summary>
    private Dictionary<string, string> UpgradeNameDict = new Dictionary<string, string>();

    private string upgradeNameDataFileName = "UpgradeNames";
    private string upgradeNameDataPath { get { return "CostGenerationData/" + upgradeNameDataFileName; } }
    #endregion

    #region Save Data Helpers

    public bool Researching { get { return saveData.researching; } }
    public ResearchType researchType { get { return saveData.research; } }
    public DateTime researchStart { get { return saveData.startedResearch; } }

    // Status of Video boosts
    public bool AdBoost { get { return AdBoostEnd > DateTime.Now; } }
    public DateTime AdBoostDayBegin { get { return saveData.adBoostDayBegin; } }
    public DateTime AdBoostStart { get { return saveData.adBoostStart; } }
    public DateTime AdBoostEnd { get { return saveData.adBoostEnd; } }
    public DateTime TimeLastOn { get { return saveData.timeLastOn; } }

    // Whether ad has paused the updating of time
    public bool PausedDueToAd { get; set; }

    // Cost Multi
    public CostMulti costMulti { get { return saveData.costMulti; } }

    // Change cost multi
    public void ChangeCostMulti() { saveData.costMulti = saveData.costMulti.Next(); }
    /// <summary>
    /// Sets the multiplier directly, unlike the parameterless overload, which steps to Next().
    /// </summary>
    public void ChangeCostMulti(CostMulti multi) { saveData.costMulti = multi; }

    // Automation
    public bool AutoBuyers { get { return saveData.rooms.Where(o => o.Value.autoBuy == true).Count() > 0; } }

    /// <summary>
    /// Seconds of total cash-per-second income needed to afford the first unowned upgrade, never
    /// less than 3, or 5 when none are left. Cost 120 at 10 per second gives 12; at 100 per second
    /// it gives 1.2, raised to 3.
    /// </summary>
    public double TimeUntilNextUpgrade
    {
        get
        {
            if (Upgrades.Count == 0)
            {
                return 5;
            }
            var timeToNextUpgrade = Utilities.FixMassiveDouble(Upgrades[0].Upgrade_Cost / CostGenerator.Instance.GetCashPerSecondTotal());

            if (timeToNextUpgrade < 3)
            {
                timeToNextUpgrade = 3;
            }
            return timeToNextUpgrade;
        }
    }

    private double timeUntilNextUpgrade;

    // Player Money
    public double Money { get { return double.IsInfinity(saveData.money) ? double.MaxValue : saveData.money; } }
    public double MaxMoneyFromPreviousRounds { get { return saveData.highestMoneyPreviousRound; } }
    public double MaxMoneyThisRound { get { return saveData.highestMoney; } }

    /// <summary>
    /// Read from PlayerPrefs on every access, defaulting to 0. ResetPlayerData's
    /// PlayerPrefs.DeleteAll also clears this value.
    /// </summary>
    public int Gems { get { return PlayerPrefs.GetInt("gems", 0); } }

    /// <summary>
    /// Adds count to the stored total; SpendGems passes a negative count to subtract.
    /// </summary>
    public void GetGems(int count)
    {
        PlayerPrefs.SetInt("gems", Gems + count);
    }

    public void ResetGems()
    {
        PlayerPrefs.SetInt("gems", 0);
    }

    /// <summary>
    /// Hands gem granting to IAPContainer rather than changing PlayerPrefs directly.
    /// </summary>
    public void SpawnGems(int count)
    {
        IAPContainer.Instance.OnPurchaseGem(count);
    }

    /// <summary>
    /// Sets both current and all-time money to double.MaxValue.
    /// </summary>
    public void CheatMoney()
    {
        saveData.money = double.MaxValue;
        saveData.AllTimeMoney = double.MaxValue;
    }
    /// <summary>
    /// Positive amounts also count toward moneyThisRound, which feeds prestige; zero or negative
    /// amounts change only money. For example, -50 on 200 leaves 150 and the round total unchanged.
    /// An exception whose text contains "Overflow" caps money at MaxValue; other exceptions are
    /// swallowed.
    /// </summary>
    public void UpdateMoney(double val)
    {
        try
        {
            if (Math.Sign(val) == 1)
                saveData.moneyThisRound = Utilities.FixMassiveDouble(saveData.moneyThisRound + val);
            saveData.money = Utilities.FixMassiveDouble(saveData.money + val);
        }
        catch (Exception e)
        {
            if (e.ToString().Contains("Overflow"))
            {
                saveData.money = double.MaxValue;
            }
        }
    }

    public List<Upgrade> Upgrades { get { return saveData.unownedUpgrades; } }

    /// <summary>
    /// Sums costs from the front of the unowned list, stopping at count or at the end of the list;
    /// a count of zero or less returns 0.
    /// </summary>
    public double GetCheapestUpgrades(int count)
    {
        double totalCost = 0;
        for (int i = 0; i < count && i < Upgrades.Count; i++)
        {
            totalCost += Upgrades[i].Upgrade_Cost;
        }
        return totalCost;
    }

    public int OwnedUpgrades { get { return saveData.rooms.Select(o => o.Value.ownedUpgrades.Count).Sum(); } }

    // Research Levels
    public int ExtraResearchLevels { get { return extraResearchLevelsOld = (int)Investor.InvestorMulti(InvestorType.Quack_Sparrow, GetInvestor(InvestorType.Quack_Sparrow).count); } }
    private int extraResearchLevelsOld;
    /// <summary>
    /// Each Bonus level is the stored research level plus the extra levels from the Quack_Sparrow
    /// investor. Plain Level properties return the stored value only.
    /// </summary>
    public int SynergyLevelBonus { get { return saveData.synergy + ExtraResearchLevels; } }
    public int SynergyLevel { get { return saveData.synergy; } }
    /// <summary>
    /// The last bonus level that Update acted on. It starts at 0 and is not set by
    /// RefreshAllResearch, so a nonzero level triggers one more refresh on the first frame.
    /// </summary>
    private int oldSynergy;
    public int UtilityLevelBonus { get { return saveData.utility + ExtraResearchLevels; } }
    public int UtilityLevel { get { return saveData.utility; } }
    private int oldUtility;
    public int OutsourcingLevelBonus { get { return saveData.outsourcing + ExtraResearchLevels; } }
    public int OutsourcingLevel { get { return saveData.outsourcing; } }
    private int oldOutsourcing;
    public int MarketingLevelBonus { get { return saveData.marketing + ExtraResearchLevels; } }
    public int MarketingLevel { get { return saveData.marketing; } }
    private int oldMarketing;
    /// <summary>
    /// Stored levels without investor extras; None or any other value gives 0.
    /// </summary>
    public int ResearchLevel(ResearchType type)
    {
        switch (type)
        {
            case ResearchType.Marketing:
                return MarketingLevel;
            case ResearchType.Outsourcing:
                return OutsourcingLevel;
            case ResearchType.Synergy:
                return SynergyLevel;
            case ResearchType.Utility:
                return UtilityLevel;
        }
        return 0;
    }
    public int ResearchLevelBonus(ResearchType type)
    {
        switch (type)
        {
            case ResearchType.Marketing:
                return MarketingLevelBonus;
            case ResearchType.Outsourcing:
                return OutsourcingLevelBonus;
            case ResearchType.Synergy:
                return SynergyLevelBonus;
            case ResearchType.Utility:
                return UtilityLevelBonus;
        }
        return 0;
    }

    /// <summary>
    /// Cached values written by RefreshMarketing and RefreshOutsourcing, not recomputed on read.
    /// </summary>
    public double MarketingMulti { get { return saveData.marketingMulti; } }
    public double OutsourcingMulti { get { return saveData.outsourcingMulti; } }
    #endregion

    #region  Time, money

    /// <summary>
    /// Deducts only when affordable, and an exact balance is allowed; otherwise money is unchanged
    /// and the result is false. moneyThisRound is not reduced.
    /// </summary>
    public bool PurchaseProduct(double val)
    {
        if (val <= saveData.money)
        {
            saveData.money = Utilities.FixMassiveDouble(saveData.money - val);
            return true;
        }
        return false;
    }

    #endregion

    #region Research and Stats
    /// <summary>
    /// Runs after LoadGameData in Awake because it reads roomDataDictionary and saveData. Utility
    /// has no cached multiplier; its effect is applied through each room's GenerateTimeTaken.
    /// </summary>
    private void RefreshAllResearch()
    {
        RefreshSynergy();
        RefreshMarketing();
        RefreshOutsourcing();
        gameRooms.ForEach(room => room.GenerateTimeTaken());
    }

    /// <summary>
    /// Writes a synergy multiplier into the saved entry for every room type in the game data. Any
    /// exception in the loop, including a missing room key, leads to RestoreMostSaveData.
    /// </summary>
    private void RefreshSynergy()
    {
        try
        {
            foreach (var roomGameData in roomDataDictionary.Select(x => x.Value))
            {
                saveData.rooms[roomGameData.roomType].SynergyMulti = Synergy.GenerateSynergyMulti(roomGameData);
            }
        }
        catch (Exception) // overflow
        {
            RestoreMostSaveData();
        }
    }

    /// <summary>
    /// Keeps money, highest money, all-time money, tutorial phase and gems, and returns everything
    /// else to a fresh SaveData. Gems are added back because ResetPlayerData deletes PlayerPrefs.
    /// InvestorsDict is cleared first so LoadMissingInvestors can Add without duplicate keys.
    /// ResetPlayerData saves before these values are restored, so they reach disk at the next save.
    /// </summary>
    void RestoreMostSaveData()
    {
        var money = saveData.money;
        var highestMoney = saveData.highestMoney;
        var allTimeMoney = saveData.AllTimeMoney;
        var tutorial = saveData.tutorialPhase;
        var gems = Gems;
        ResetPlayerData();
        GetGems(gems);
        InvestorsDict.Clear();
        LoadMissingInvestors();
        saveData.money = money;
        saveData.highestMoney = highestMoney;
        saveData.tutorialPhase = tutorial;
        saveData.AllTimeMoney = allTimeMoney;
    }

    /// <summary>
    /// Storing oldMarketing stops Update from refreshing again until the bonus level changes.
    /// </summary>
    private void RefreshMarketing()
    {
        saveData.marketingMulti = Marketing.GenerateMarketing(MarketingLevelBonus);
        oldMarketing = MarketingLevelBonus;
    }

    private void RefreshOutsourcing()
    {
        saveData.outsourcingMulti = Outsourcing.GenerateOutsourcing(OutsourcingLevelBonus);
        oldOutsourcing = OutsourcingLevelBonus;
    }

    // Returns true if player has enough gems, false if they need to buy more gems
    public bool SpendGems(int amount)
    {
        // An exact balance is enough; the deduction goes through GetGems with a negative amount.
        if (Gems >= amount)
        {
            GetGems(-amount);
            return true;
        }
        return false;
    }

    // Shows a confirmation pop up if the player has enough gems, else a pop up telling the player they need
    // to buy more gems - this should be used for direct gem purchases
    public void SpendGems(Action action, int amount)
    {
        // This method deducts nothing itself. It shows either the not-enough popup, primed with
        // the purchase Utilities.iapCurrencyNeeded picks, or the confirmation popup, with the
        // action attached to its yes event.
        if (amount > Gems)
        {
            notEnoughGemsPopUp.SetIAPToPurchase(Utilities.iapCurrencyNeeded(amount));
            notEnoughGemsPopUp.SetActive(true);

        }
        else
        {
            spendGemsPopUp.SetGems(amount);
            spendGemsPopUp.OnYesEvent(action);
            spendGemsPopUp.SetActive(true);
        }
    }
    [SerializeField]
    private ProfitSinceAway WelcomeBackPopUp;
    [SerializeField]
    private SpendGemsPopUp spendGemsPopUp;
    [SerializeField]
    private NotEnoughGemsPopUp notEnoughGemsPopUp;

    /// <summary>
    /// Cash is credited, through UpdateMoney so it also counts toward the round, only inside this
    /// check, together with showing the time-warp popup.
    /// </summary>
    private void GetTimeWarpProfit(double cash, double seconds)
    {
        if (cash > 0 && WelcomeBackPopUp != null)
        {
            WelcomeBackPopUp.SetToTimeWarp();
            WelcomeBackPopUp.SetMoney(cash);
            UpdateMoney(cash);
            WelcomeBackPopUp.SetActive(true);
            WelcomeBackPopUp.SetTimeAway(seconds);
        }
    }


    /// <summary>
    /// Absences under 60 seconds since the last LateUpdate stamp are ignored. Each room's
    /// GenerateProfits result is added up, and an overflow in any room sets the total to MaxValue.
    /// This method only displays the total in the welcome-back popup.
    /// </summary>
    private void GetProfitSinceAway()
    {
        if (DateTime.Now.Subtract(saveData.timeLastOn).TotalSeconds < 60)
        {
            return;
        }

        double finalCash = 0;
        foreach (var room in gameRooms)
        {
            try
            {
                finalCash += room.GenerateProfits();
            }
            catch (Exception e)
            {
                Debug.Log("exception: " + e);
                if (e.ToString().Contains("Overflow"))
                {
                    finalCash = double.MaxValue;
                }
            }
        }
        if (finalCash > 0 && WelcomeBackPopUp != null)
        {
            WelcomeBackPopUp.SetActive(true);
            WelcomeBackPopUp.SetToWelcomeBack();
            WelcomeBackPopUp.SetMoney(finalCash);
        }
    }
    #endregion

    #region Research And Ad Boost
    /// <summary>
    /// Ignored while research is already running, so the current type and start time are kept.
    /// </summary>
    public void StartResearch(ResearchType type)
    {
        if (!Researching)
        {
            Debug.Log("starting research on type: " + type.ToString());
            saveData.research = type;
            saveData.researching = true;
            saveData.startedResearch = DateTime.Now;
        }
    }

    /// <summary>
    /// Increments the stored level, then reads the bonus level after that increment, so the message
    /// shows one above it: stored 2 with 1 extra becomes 3, bonus 4, text "LVL 5". With None, no
    /// level changes and the method returns before clearing the flags.
    /// </summary>
    public void FinishedResearch()
    {
        string str = "LVL ";
        switch (saveData.research)
        {
            case ResearchType.Marketing:
                {
                    saveData.marketing++;
                    str += (MarketingLevelBonus + 1) + "";
                    break;
                }
            case ResearchType.Outsourcing:
                {
                    saveData.outsourcing++;
                    str += (OutsourcingLevelBonus + 1) + "";
                    break;
                }
            case ResearchType.Synergy:
                {
                    saveData.synergy++;
                    str += (SynergyLevelBonus + 1) + "";
                    break;
                }
            case ResearchType.Utility:
                {
                    saveData.utility++;
                    str += (UtilityLevelBonus + 1) + "";
                    break;
                }
        }
        if (saveData.research == ResearchType.None)
            return;
        GameNotificationManager.Instance.AddNotification(MascotSprites.Instance.GetMascot(saveData.research), saveData.research.ToString().ToUpper(), str, saveData.research);

        saveData.researching = false;
        saveData.research = ResearchType.None;
        Debug.Log("finished ending research");
    }

    /// <summary>
    /// Completes the research first, then charges hurryCost through PurchaseProduct.
    /// </summary>
    public void EndResearch(double hurryCost)
    {
        Debug.Log("ending research");
        FinishedResearch();
        PurchaseProduct(hurryCost);
    }

    /// <summary>
    /// Returns false only when the upgrade is already owned. A missing key is added; an existing
    /// entry set to false is switched to true by the assignment below.
    /// </summary>
    public bool AcquirePermanentUpgrade(ShopUpgrade upgrade)
    {
        if (saveData.ownedShopUpgrades.ContainsKey(upgrade))
        {
            if (saveData.ownedShopUpgrades[upgrade])
            {
                return false;
            }
        }
        else
        {
            saveData.ownedShopUpgrades.Add(upgrade, true);
        }
        saveData.ownedShopUpgrades[upgrade] = true;
        return true;
    }

    public bool OwnsShopUpgrade(ShopUpgrade upgrade)
    {
        if (saveData.ownedShopUpgrades.ContainsKey(upgrade))
        {
            return saveData.ownedShopUpgrades[upgrade];
        }
        return false;
    }
    #endregion

    #region Time Boost

    /// <summary>
    /// Income over the given minutes at the current total cash per second; 5 per second for 30
    /// minutes gives 9000 cash over 1800 seconds. Zero or negative profit returns false.
    /// </summary>
    public bool TimeBoost(int minutes)
    {
        var profit = Utilities.FixMassiveDouble(CostGenerator.Instance.GetCashPerSecondTotal() * 60 * minutes);
        if (profit > 0)
        {
            var seconds = minutes * 60;
            GetTimeWarpProfit(profit, seconds);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The first ad in a window marks the window's start. An expired boost restarts from now; an
    /// active one is extended, so an end of 14:00 becomes 17:00. Calls past the daily maximum do
    /// nothing.
    /// </summary>
    public void AddToAdBoost()
    {
        Debug.Log("ATTEMPTING TO ADD TO AD BOOST");
        if (saveData.adBoosts < AdBoostMaxPerDay)
        {
            if (saveData.adBoosts == 0)
                saveData.adBoostDayBegin = DateTime.Now;
            if (saveData.adBoostEnd < DateTime.Now)
            {
                saveData.adBoostStart = DateTime.Now;
                saveData.adBoostEnd = saveData.adBoostStart;
            }
            saveData.adBoostEnd = saveData.adBoostEnd.AddHours(AdBoostLength);
            Debug.Log("adboost start: " + saveData.adBoostStart.ToLongDateString());
            Debug.Log("adboost end: " + saveData.adBoostEnd.ToLongDateString());
            saveData.adBoosts++;
        }
    }

    /// <summary>
    /// Runs every LateUpdate. The ad count resets 24 hours after the window began, a window start
    /// in the future clears all boost state, and an expired boost clears its start and end times.
    /// </summary>
    private void CheckAdBoostValidity()
    {
        // Reset to next day if a day has passed
        if (AdBoostDayBegin.AddDays(1) < DateTime.Now)
        {
            saveData.adBoostDayBegin = DateTime.MinValue;
            saveData.adBoosts = 0;
        }

        // Error checking, if day in future, reset
        if (AdBoostDayBegin > DateTime.Now)
        {
            saveData.adBoostDayBegin = DateTime.MinValue;
            saveData.adBoostStart = DateTime.MinValue;
            saveData.adBoostEnd = DateTime.MinValue;
            saveData.adBoosts = 0;
        }

        //Turn off if ad is over
        if (AdBoostEnd < DateTime.Now)
        {
            saveData.adBoostStart = DateTime.MinValue;
            saveData.adBoostEnd = DateTime.MinValue;
        }
    }

    #endregion

    #region Data Fetching

    /// <summary>
    /// Returns null for a type with no entry instead of throwing; the two lookups below do the
    /// same.
    /// </summary>
    public Investor GetInvestor(InvestorType type)
    {
        return InvestorsDict.ContainsKey(type) ? InvestorsDict[type] : null;
    }

    public RoomPlayerData GetRoomPlayerData(RoomType key)
    {
        return saveData.rooms.ContainsKey(key) ? saveData.rooms[key] : null;
    }

    public RoomGameData GetRoomGameData(RoomType key)
    {
        return roomDataDictionary.ContainsKey(key) ? roomDataDictionary[key] : null;
    }

    /// <summary>
    /// AutoBuy upgrades use the upper-cased room name. Others use the JSON name plus a space and
    /// the level, such as "Name 3", or an empty string when no name is found.
    /// </summary>
    public string GetName(Upgrade uData)
    {
        if (uData.upgrade_type == UpgradeType.AutoBuy)
            return Room.RoomTypeToString(uData.room_type).ToUpper();

        var key = uData.room_type.ToString() + uData.upgrade_type.ToString();
        if (UpgradeNameDict.ContainsKey(key))
        {
            return UpgradeNameDict[key] + " " + uData.level;
        }
        return string.Empty;
    }
    #endregion
    #region Start Finish

    /// <summary>
    /// Screen, background and frame-rate settings are applied before the duplicate check, so a
    /// duplicate still applies them. LoadGameData must run before the other two calls because both
    /// read the loaded data.
    /// </summary>
    private void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = false;
        Application.targetFrameRate = 60;

        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
            LoadGameData();
            RefreshAllResearch();
            GetProfitSinceAway();
        }
    }

    /// <summary>
    /// Bonus levels change through FinishedResearch or investor counts. Synergy and utility update
    /// their old value here, while marketing and outsourcing update theirs inside their Refresh
    /// methods.
    /// </summary>
    void Update()
    {
        if (saveData.highestMoney < Money)
            saveData.highestMoney = Money;
        if (SynergyLevelBonus != oldSynergy)
        {
            oldSynergy = SynergyLevelBonus;
            RefreshSynergy();
            if (ResearchPanel.Instance)
                ResearchPanel.Instance.RefreshQuickBuyButton();
        }
        if (UtilityLevelBonus != oldUtility)
        {
            oldUtility = UtilityLevelBonus;
            gameRooms.ForEach(room => room.GenerateTimeTaken());
            if (ResearchPanel.Instance)
                ResearchPanel.Instance.RefreshQuickBuyButton();

        }
        if (MarketingLevelBonus != oldMarketing)
        {
            RefreshMarketing();
            if (ResearchPanel.Instance)
                ResearchPanel.Instance.RefreshQuickBuyButton();

        }
        if (OutsourcingLevelBonus != oldOutsourcing)
        {
            RefreshOutsourcing();
            if (ResearchPanel.Instance)
                ResearchPanel.Instance.RefreshQuickBuyButton();

        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            SavePlayerData();
        }
    }

    /// <summary>
    /// Only the registered instance saves and clears the static, so a destroyed duplicate never
    /// writes its data to disk.
    /// </summary>
    void OnDestroy()
    {
        if (instance != this)
            return;
        SavePlayerData();
        instance = null;
        PluginInterface.AdmobInstance.HideBanner();
    }

    /// <summary>
    /// On resume, a pause caused by an ad only clears the flag, skipping offline profit that one
    /// time; otherwise profit is shown unless the tutorial is on.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SavePlayerData();
        }
        else
        {
            Debug.Log("unpaused due to ad is " + PausedDueToAd);
            if (!PausedDueToAd)
            {
                if (!TutorialManager.IsTutorialOn)
                    GetProfitSinceAway();
            }
            else
            {
                PausedDueToAd = false;
            }
        }
    }

    /// <summary>
    /// Stamped after every Update, so the saved timeLastOn is the last active frame that
    /// GetProfitSinceAway measures from.
    /// </summary>
    private void LateUpdate()
    {
        CheckAdBoostValidity();

        saveData.timeLastOn = DateTime.Now;
    }
    #endregion
    #region Save Data




    /// <summary>
    /// Writes the binary save to persistentDataPath under saveDataFileName; does nothing while
    /// saveData is null.
    /// </summary>
    public void SavePlayerData()
    {
        if (saveData != null)
        {
            string filePath = Path.Combine(Application.persistentDataPath, saveDataFileName);
            BinarySerializeSave.Save(saveData, filePath);
        }
    }

    private const string saveDataFileName = "saveData";

    /// <summary>
    /// Builds a fresh save, deletes all PlayerPrefs (gems included), and creates one room entry per
    /// Room found in the scene. Two rooms with the same RoomType would make Add throw. The method
    /// saves right away.
    /// </summary>
    public void ResetPlayerData()
    {
        Debug.Log("having to reset room data");
        saveData = new SaveData();
        PlayerPrefs.DeleteAll();
        saveData.LoadUpgrades();
        saveData.money = 0;

        var rooms = FindObjectsOfType<Room>();

        saveData.rooms = new Dictionary<RoomType, RoomPlayerData>();
        foreach (var r in rooms)
        {
            Debug.Log("adding rooms to save data: " + r.RoomName);
            saveData.rooms.Add(r.RoomType, new RoomPlayerData());
        }
        SavePlayerData();
    }

    private const string RoomDataFileName = "roomsData";

    /// <summary>
    /// The JSON game data is loaded first. A failed or missing save load falls back to
    /// ResetPlayerData, and investors are filled in on both paths before the mute flags are
    /// applied.
    /// </summary>
    public void LoadGameData()
    {
        Debug.Log("loading Game Data");
        LoadGameJson();

        string filePath = Path.Combine(Application.persistentDataPath, saveDataFileName);
        saveData = BinarySerializeSave.Load<SaveData>(filePath);

        if (saveData == null)
        {
            ResetPlayerData();
        }
        LoadMissingInvestors();

        SoundController.Instance.MuteAudioMixerGroup(AudioMixType.Music, saveData.musicMute);
        SoundController.Instance.MuteAudioMixerGroup(AudioMixType.SoundFX, saveData.sfxMute);
        Debug.Log("done loading game data!");
    }

    /// <summary>
    /// Uses Dictionary.Add, so a second call on the same instance, or a duplicate key in the JSON,
    /// throws.
    /// </summary>
    private void LoadGameJson()
    {

        //// get room data
        {
            TextAsset asset = Resources.Load("RoomData/" + RoomDataFileName) as TextAsset;
            var roomList = JsonHelper.FromJson<RoomGameDataJson>(asset.ToString());

            foreach (var c in roomList)
            {
                roomDataDictionary.Add(c.roomData.roomType, c.roomData);
            }
        }
        //load upgrade name data
        {
            TextAsset asset = Resources.Load(upgradeNameDataPath) as TextAsset;
            var dataList = JsonHelper.FromJson<UpgradeNameJson>(asset.ToString());
            foreach (var u in dataList)
            {
                UpgradeNameDict.Add(u.room_type.ToString() + u.upgrade_type.ToString(), u.name);
            }
        }
    }

    /// <summary>
    /// One row of the UpgradeNames JSON; room and upgrade type form the lookup key and name is the
    /// display text.
    /// </summary>
    [Serializable]
    public class UpgradeNameJson
    {
        public RoomType room_type;
        public UpgradeType upgrade_type;
        public string name;
    }

    /// <summary>
    /// Starts from every InvestorType, removes those already saved and adds a new Investor for each
    /// one left. For example, enum values A, B and C with only A saved adds B and C. All saved
    /// investors are then indexed into InvestorsDict.
    /// </summary>
    private void LoadMissingInvestors()
    {
        List<InvestorType> types = ((InvestorType[])Enum.GetValues(typeof(InvestorType))).ToList();

        saveData.investors.ForEach(investor => types.Remove(investor.type));
        types.ForEach(type => saveData.investors.Add(new Investor(type)));

        saveData.investors.ForEach(investor => InvestorsDict.Add(investor.type, investor));

    }

    #endregion

}
