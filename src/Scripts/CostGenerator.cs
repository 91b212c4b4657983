/*
 * Computes, for each room type, what the next purchase of rooms costs and how much money each room
 * type earns, and caches the results so that unchanged inputs cost nothing. Awake builds one
 * RoomCost and one RoomReturns for every RoomType value. Each frame, Update asks every RoomCost to
 * refresh and reads every RoomReturns' CashPerSecond. RoomCost compares cached inputs with
 * PlayerData and, only when something moved, starts a worker thread that writes currentCost,
 * nextCost and currentCount for GetCost and GetCostMax to read. The public GenerateCost,
 * GenerateCostMax and GenerateReturns overloads compute the same quantities directly, with no
 * caching or threads.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;
using System.Threading;
using System;

public class CostGenerator : MonoBehaviour
{
    public struct roomMultiBonus
    {
        //Number of rooms to reach the multiplier
        public long roomCount;
        public double multi;
    }

    //This can be extended to multiple upgrade types
    public enum IDX
    {
        Marketing,      //Increases the profit amount on a building from a building scaling perspective (research which factors into this and what the best way to go about it is)
        Utility,        //Controls how fast the building can produce backs.
        Outsourcing,    //How much discount is applied to the generation of costs (Building costs) 
        Synergy         //How synergized is the player on the building they're upgrading
    }

    //This can be extended to multiple upgrade types
    public enum IDX_TYPE
    {
        MultiplyProfits, //Multiplicitively changes the profitMulti value of the building
        FreeBuildings, //Type of upgrade that removes some amount of buildings from the price, stacks addativley multiple upgrades on the same value
        CostReduction, //Reduces the amount to the search
        BuildSpeedUp, //Upgrades the speedMulti modifier of the building, effectively speeding it up by a increment
        BuildAutoClick, //Upgrades the automatic collection of a building, enabling it to be released
        Synergy //Multiplies the profit of a particular building based on its idx

    }

    private const string randomUpgradeJson = "RandomUpgradeData";

    /// <summary>
    /// Every cost path multiplies a room's exponentBase by this before raising it to an owned
    /// count, so each extra room costs slightly more than the raw data says. For example, an
    /// exponentBase of 1.07 becomes 1.07 * 1.0025 = 1.072675.
    /// </summary>
    public const double buildCostExponentFactor = 1.0025;

    //Singleton
    private static CostGenerator instance;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before Awake runs.
    /// RoomReturns.CashPerSecond calls Instance.RefreshTotalCashPerSecond and so depends on this
    /// being set.
    /// </summary>
    public static CostGenerator Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Shorthand for the PlayerData singleton. Inside RoomCost methods, a local variable also named
    /// pData holds a RoomPlayerData instead.
    /// </summary>
    private PlayerData pData
    {
        get { return PlayerData.Instance; }
    }

    /// <summary>
    /// Awake fills both dictionaries with one entry for each RoomType enum value, and nothing in
    /// this class removes entries.
    /// </summary>
    private Dictionary<RoomType, RoomCost> roomCosts = new Dictionary<RoomType, RoomCost>();
    private Dictionary<RoomType, RoomReturns> roomReturns = new Dictionary<RoomType, RoomReturns>();

    private List<roomMultiBonus> multiBonuses;
    /// <summary>
    /// Cached sum of every room's cash per second. Only RefreshTotalCashPerSecond recomputes it,
    /// and RoomReturns calls that whenever its own value changes. GetCashPerSecondTotal returns the
    /// cached number as it stands.
    /// </summary>
    private double totalCashPerSecond;
    public CostGenerator()
    {

    }

    /// <summary>
    /// Sums the cached _cashPerSecond fields rather than the CashPerSecond property. It therefore
    /// triggers no recalculation and cannot recurse back into the RoomReturns getter that called
    /// it.
    /// </summary>
    public void RefreshTotalCashPerSecond()
    {
        totalCashPerSecond = IcyUtils.Utilities.FixMassiveDouble(roomReturns.Values.Select(room => room._cashPerSecond).Sum());
    }

    /// <summary>
    /// Runs every frame. Each RoomCost decides for itself whether its cached price is stale. The
    /// value read from CashPerSecond is thrown away; what matters is the getter's side effect of
    /// refreshing the per-room caches and the shared total.
    /// </summary>
    private void Update()
    {
        foreach (RoomCost cost in roomCosts.Values)
        {
            cost.CalculateCost();
        }
        double cashPerSecond;
        foreach (RoomReturns returns in roomReturns.Values)
        {
            cashPerSecond = returns.CashPerSecond;
        }
    }

    /// <summary>
    /// Singleton guard: a second CostGenerator destroys its own GameObject before it touches
    /// instance or the dictionaries, so the dictionaries are filled only once, by the first
    /// instance.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        foreach (RoomType type in Enum.GetValues(typeof(RoomType)))
        {
            roomCosts.Add(type, new RoomCost(type));
            roomReturns.Add(type, new RoomReturns(type));
        }
    }

    /// <summary>
    /// Per-room cache of earnings. Each multiplier field remembers the factor last folded into the
    /// running product, so that when one input changes only that factor has to be divided out and
    /// the new one multiplied in.
    /// </summary>
    private class RoomReturns
    {
        public RoomType room;

        //Caching Values
        public double _cashPerSecond = -1;
        /// <summary>
        /// The product last accepted by Returns. It starts at 0, which makes
        /// ReturnsMultiplierBonuses rebuild the product from every stored factor on the first call.
        /// </summary>
        private double returnsMultiplier;
        private const double defaultMulti = 1;
        /// <summary>
        /// Every factor starts at 1, so dividing out a factor that was never applied leaves the
        /// product unchanged.
        /// </summary>
        private double auntArcticaMulti = defaultMulti, strawberryIceMulti = defaultMulti, greedIsGoodMulti = defaultMulti, unlockMod = defaultMulti, synergyBonus = defaultMulti, marketingMulti = defaultMulti, marcIcebergMulti = defaultMulti, speedUpBonus = defaultMulti, upgradeComplete = defaultMulti, cheapApartments = defaultMulti, makeItRain = defaultMulti, greedIsGood = defaultMulti, upgradeProfitMulti = defaultMulti;
        /// <summary>
        /// Last investor counts and prestige seen. A mismatch with PlayerData makes the matching
        /// block in ReturnsMultiplierBonuses recompute that factor.
        /// </summary>
        private double auntArcticaLevel = -1, strawberryIceLevel = 0, lastPrestige;
        private long roomsOwned, marcIcebergLevel = -1;
        private bool prestigious;
        /// <summary>
        /// Last speed and profit multipliers copied from RoomPlayerData. The speed pair starts at
        /// 1, so the first CashPerSecond call divides baseTimeTaken by 1.
        /// </summary>
        private double oldUtilityProfitMulti, oldSpeedUpProfitMulti, oldUtilitySpeedUpMulti = defaultMulti, oldSpeedUpSpeedMulti = defaultMulti;
        private int upgradesOwned;
        /// <summary>
        /// returns is the cached value that Returns hands back. oldReturns is what CashPerSecond
        /// compares against to notice that earnings changed.
        /// </summary>
        private double oldReturns, returns;

        public RoomReturns(RoomType _room)
        {
            room = _room;
        }

        /// <summary>
        /// Both properties fetch from PlayerData on every access rather than holding a reference,
        /// so they always reflect the current save and game data.
        /// </summary>
        RoomGameData roomData
        {
            get { return PlayerData.Instance.GetRoomGameData(room); }
        }
        RoomPlayerData roomSaveData
        {
            get { return PlayerData.Instance.GetRoomPlayerData(room); }
        }

        /// <summary>
        /// Starts from returnsMultiplier, the product accepted last time. For each bonus source it
        /// compares the stored factor with the current one and, on a change, divides the old factor
        /// out, stores the new one and multiplies it in. The division must come before the field is
        /// overwritten. Example: a product of 6 built from marketing 2 and synergy 3; synergy moves
        /// to 5, giving 6 / 3 * 5 = 10. The result is returned but not stored here; Returns stores
        /// it.
        /// </summary>
        private double ReturnsMultiplierBonuses()
        {
            double masterMulti = returnsMultiplier;
            // Any product below 1 is treated as invalid and rebuilt from all stored factors. This
            // covers 0 on the first call, and it also means a real product under 1 is rebuilt on
            // every call.
            if(masterMulti < 1)
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(defaultMulti * auntArcticaMulti * strawberryIceMulti * synergyBonus * marketingMulti * upgradeProfitMulti * unlockMod * speedUpBonus * marcIcebergMulti * greedIsGoodMulti);

            // The Strawberry_Ice investor factor applies only to Cafe rooms.
            if (PlayerData.Instance.GetInvestor(InvestorType.Strawberry_Ice) != null && roomData.roomType == RoomType.Cafe)
            {
                Investor investor = PlayerData.Instance.GetInvestor(InvestorType.Strawberry_Ice);
                if (strawberryIceLevel != investor.count)
                {
                    //Undo Calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / strawberryIceMulti);

                    strawberryIceMulti = Investor.InvestorMulti(InvestorType.Strawberry_Ice, PlayerData.Instance.GetInvestor(InvestorType.Strawberry_Ice).count);

                    //Redo calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * strawberryIceMulti);
                }
            }
            else
            {
                strawberryIceMulti = 1;
            }

            // The Aunt_Arctica investor factor applies only to ShoppingMall rooms.
            if (PlayerData.Instance.GetInvestor(InvestorType.Aunt_Arctica) != null && roomData.roomType == RoomType.ShoppingMall)
            {
                Investor investor = PlayerData.Instance.GetInvestor(InvestorType.Aunt_Arctica);
                if (auntArcticaLevel != investor.count)
                {
                    //Undo Calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / auntArcticaMulti);

                    auntArcticaMulti = Investor.InvestorMulti(InvestorType.Aunt_Arctica, PlayerData.Instance.GetInvestor(InvestorType.Aunt_Arctica).count);

                    //Redo calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * auntArcticaMulti);
                }
            }
            else
            {
                auntArcticaMulti = 1;
            }

            // Checked against roomsOwned, which Returns updates only after this method returns, so
            // a change in owned rooms is still visible here. The unlock modifier is swapped only
            // if it actually differs for the new count.
            if (roomsOwned != roomSaveData.RoomsOwnedBonus)
            {
                double newUnlockMod = Unlock.GetUnlockModifier(roomSaveData.RoomsOwnedBonus);
                if (unlockMod != newUnlockMod)
                {
                    //Undo Calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / unlockMod);
                    unlockMod = newUnlockMod;
                    //Redo calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * unlockMod);
                }
            }

            if (synergyBonus != roomSaveData.SynergyMulti)
            {
                //Undo Calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / synergyBonus);
                synergyBonus = roomSaveData.SynergyMulti;

                //Redo calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * synergyBonus);
            }

            if (marketingMulti != PlayerData.Instance.MarketingMulti)
            {
                //Undo Calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / marketingMulti);
                marketingMulti = PlayerData.Instance.MarketingMulti;

                //Redo calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * marketingMulti);
            }

            // Recomputed when the investor count, the prestige level or ownership of the
            // Prestigious upgrade changes.
            if (PlayerData.Instance.GetInvestor(InvestorType.Marc_Iceberg) != null)
            {
                Investor investor = PlayerData.Instance.GetInvestor(InvestorType.Marc_Iceberg);
                if (marcIcebergLevel != investor.count || lastPrestige != PlayerData.Instance.Prestige || prestigious != PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.Prestigious))
                {
                    prestigious = PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.Prestigious);
                    //Undo Calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / marcIcebergMulti);

                    marcIcebergMulti = Investor.InvestorMulti(InvestorType.Marc_Iceberg, PlayerData.Instance.GetInvestor(InvestorType.Marc_Iceberg).count) + (prestigious ? 25 : 0);
                    // Example: InvestorMulti gives 5, Prestigious is owned and prestige is 10, so
                    // the result is 1 + 10 * 0.01 * (5 + 25) = 4. A prestige of 0 gives exactly 1,
                    // and anything below 1 is clamped up to 1.
                    marcIcebergMulti = (1 + ((PlayerData.Instance.Prestige * .01) * marcIcebergMulti));
                    if (marcIcebergMulti < 1)
                        marcIcebergMulti = 1;

                    //Redo calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * marcIcebergMulti);
                    marcIcebergLevel = investor.count;
                }
            }
            else
            {
                marcIcebergMulti = 1;
            }

            // The speed bonus is the product of the utility and speed-up profit multipliers; for
            // example, 1.5 and 2 give 3. The multipliers are compared with DoubleEquals instead of
            // ==.
            if (!IcyUtils.Utilities.DoubleEquals(oldUtilityProfitMulti, roomSaveData.utilityProfitMulti) || !IcyUtils.Utilities.DoubleEquals(oldSpeedUpProfitMulti, roomSaveData.speedUpProfitMulti))
            {
                //Undo Calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / speedUpBonus);
                //Recalculate
                oldUtilityProfitMulti = roomSaveData.utilityProfitMulti;
                oldSpeedUpProfitMulti = roomSaveData.speedUpProfitMulti;
                speedUpBonus = (roomSaveData.utilityProfitMulti * roomSaveData.speedUpProfitMulti);
                //Redo calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * speedUpBonus);
            }

            if (PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.UpgradeComplete))
            {
                if (upgradesOwned != PlayerData.Instance.OwnedUpgrades)
                {
                    //Undo Calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / upgradeComplete);
                    // Adds 2% per owned upgrade; for example, 25 owned upgrades give 1 + 0.02 * 25
                    // = 1.5.
                    upgradeComplete = 1 + (PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.UpgradeComplete) ? (.02 * PlayerData.Instance.OwnedUpgrades) : 0);

                    //Redo calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * upgradeComplete);
                }
            }
            else if (upgradeComplete != 1)
            {
                //Undo Calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / upgradeComplete);
                // The upgrade is no longer owned, so the old factor is divided out and the neutral
                // 1 is put in its place.
                upgradeComplete = 1;
                //Redo calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * upgradeComplete);
            }

            // Apartments earn ten times as much while CheapApartments is owned. Otherwise, the
            // next branch restores the neutral factor of 1.
            if (roomData.roomType == RoomType.Apartment && PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.CheapApartments))
            {
                if (cheapApartments != 10)
                {
                    //Undo Calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / cheapApartments);
                    cheapApartments = 10;
                    //Redo calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * cheapApartments);
                }
            }
            else if (cheapApartments != 1)
            {
                //Undo Calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / cheapApartments);
                cheapApartments = 1;
                //Redo calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * cheapApartments);
            }

            // MakeItRain multiplies earnings by 1.5. On the cost side the same purchase divides
            // prices by 2 (RoomCost.makeItRainValue).
            if (IAPContainer.Instance.IsPurchased(IAPKey.MakeItRain))
            {
                if (makeItRain != 1.5)
                {
                    //Undo Calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / makeItRain);
                    makeItRain = 1.5;
                    //Redo calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * makeItRain);
                }
            }
            else if (makeItRain != 1)
            {
                //Undo Calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / makeItRain);
                makeItRain = 1;
                //Redo calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * makeItRain);
            }

            // GreedIsGood multiplies earnings by 7 while purchased and falls back to 1 otherwise.
            if (IAPContainer.Instance.IsPurchased(IAPKey.GreedIsGood))
            {
                if (greedIsGood != 7)
                {
                    //Undo Calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / greedIsGood);
                    greedIsGood = 7;
                    //Redo calc
                    masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * greedIsGood);
                }
            }
            else if (greedIsGood != 1)
            {
                //Undo Calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / greedIsGood);
                greedIsGood = 1;
                //Redo calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * greedIsGood);
            }

            // Tracks the room's own upgrade profit multiplier from RoomPlayerData.
            if (upgradeProfitMulti != roomSaveData.profitMulti)
            {
                //Undo Calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti / upgradeProfitMulti);
                upgradeProfitMulti = roomSaveData.profitMulti;
                //Redo calc
                masterMulti = IcyUtils.Utilities.FixMassiveDouble(masterMulti * upgradeProfitMulti);
            }
            // Recorded at the end so the next call's Marc_Iceberg check compares against the
            // prestige this call used.
            lastPrestige = PlayerData.Instance.Prestige;
            return masterMulti;
        }

        /// <summary>
        /// Cash per second is earnings per cycle divided by cycle time, where cycle time is
        /// baseTimeTaken divided by both speed multipliers. Example: baseTimeTaken 4 with speed
        /// multipliers 2 and 1 gives a time of 2; Returns of 100 then gives 50 per second. Each
        /// read of Returns reruns ReturnsMultiplierBonuses.
        /// </summary>
        public double CashPerSecond
        {
            get
            {
                if(_cashPerSecond < 0)
                {
                    // The first calculation uses the stored speed multipliers. The check below
                    // corrects the value straight away if the save data holds different ones.
                    double time = roomData.baseTimeTaken / (oldSpeedUpSpeedMulti * oldUtilitySpeedUpMulti);
                    _cashPerSecond = Returns / time;
                    _cashPerSecond = IcyUtils.Utilities.FixMassiveDouble(_cashPerSecond);
                    oldReturns = Returns;
                    // Called after _cashPerSecond is assigned, because the refresh reads that
                    // field to build the total.
                    Instance.RefreshTotalCashPerSecond();
                }
                if (!IcyUtils.Utilities.DoubleEquals(oldUtilitySpeedUpMulti, roomSaveData.utilitySpeedMulti) || !IcyUtils.Utilities.DoubleEquals(oldSpeedUpSpeedMulti, roomSaveData.speedUpSpeedMulti) || !IcyUtils.Utilities.DoubleEquals(oldReturns, Returns))
                {
                    oldUtilitySpeedUpMulti = roomSaveData.utilitySpeedMulti;
                    oldSpeedUpSpeedMulti = roomSaveData.speedUpSpeedMulti;
                    double time = roomData.baseTimeTaken / (oldSpeedUpSpeedMulti * oldUtilitySpeedUpMulti);
                    Debug.Log(Returns + " / " + time + " = " + Returns / time);
                    _cashPerSecond = Returns / time;
                    _cashPerSecond = IcyUtils.Utilities.FixMassiveDouble(_cashPerSecond);
                    oldReturns = Returns;
                    Instance.RefreshTotalCashPerSecond();
                }
                return _cashPerSecond;
            }
        }

        /// <summary>
        /// Earnings per cycle = multiplier * owned rooms (with bonus) * baseReturnsPrice; for
        /// example, 2 * 10 * 5 = 100. The value is rebuilt only when the multiplier or the owned
        /// count changed. Storing returnsMultiplier here lets the next ReturnsMultiplierBonuses
        /// call start from it.
        /// </summary>
        public double Returns
        {
            get
            {
                double multi = ReturnsMultiplierBonuses();
                // A saturated multiplier short-circuits before any cached field is updated.
                if (multi == double.MaxValue)
                    return double.MaxValue;

                if (!IcyUtils.Utilities.DoubleEquals(returnsMultiplier, multi) || roomSaveData.RoomsOwnedBonus != roomsOwned)
                {
                    returnsMultiplier = multi;
                    roomsOwned = roomSaveData.RoomsOwnedBonus;
                    returns = (returnsMultiplier * roomSaveData.RoomsOwnedBonus * roomData.baseReturnsPrice);
                }
                return returns;
            }
        }
    }

    /// <summary>
    /// Per-room cache of purchase prices. Heavy recalculations run on a worker thread and land in
    /// public fields that the main thread reads through GetCost and GetCostMax.
    /// </summary>
    public class RoomCost
    {
        public bool calculatingCost = false;
        /// <summary>
        /// Holds the worker currently writing this room's price fields. CalculateCost replaces it
        /// each time it starts a new calculation.
        /// </summary>
        private Thread calculationThread;

        public RoomType room;

        /// <summary>
        /// The purchase mode in effect when the last calculation was started.
        /// </summary>
        public CostMulti lastMulti;
        public double lastTotalCostMulti = 1;
        public long roomsOwned;
        /// <summary>
        /// In Max mode, currentCount is how many rooms the player can afford, currentCost is their
        /// total price and nextCost is the total including one more room. In fixed-count modes,
        /// currentCost and nextCost are both the price of that count, and currentCount is left
        /// unchanged.
        /// </summary>
        public long currentCount;
        public double currentCost;
        public double nextCost;

        private bool cheapApartments;
        /// <summary>
        /// Used as a divisor: Generate divides each price by the total discount, so owning
        /// CheapApartments cuts Apartment prices by a factor of 10,000,000.
        /// </summary>
        private double cheapApartmentsValue = 10000000;

        private bool makeItRain;
        /// <summary>
        /// Halves prices while MakeItRain is purchased.
        /// </summary>
        private double makeItRainValue = 2;

        private double outsourcingMulti;
        private double costReductionMulti;
        private double totalCostMulti;

        public RoomCost(RoomType _room)
        {
            room = _room;
        }

        void initialize()
        {
            RoomGameData gData = PlayerData.Instance.GetRoomGameData(room);
            RoomPlayerData pData = PlayerData.Instance.GetRoomPlayerData(room);

            lastMulti = PlayerData.Instance.costMulti;
            roomsOwned = pData.RoomsOwnedBonus;
            CalculateCost();
        }
        /// <summary>
        /// Compares the thread state for equality with Running, so a finished thread, one not yet
        /// started or any other state reads as not calculating.
        /// </summary>
        public bool IsCalculating
        {
            get
            {
                if (calculationThread != null && calculationThread.ThreadState == ThreadState.Running)
                    return true;

                return false;
            }
        }
        /// <summary>
        /// Detects changes to outsourcing, the room's cost reduction, CheapApartments and
        /// MakeItRain, and rebuilds the discount product only then. Example: outsourcing 2, cost
        /// reduction 1.5 and MakeItRain give 2 * 1.5 * 2 = 6, so prices are divided by 6. The two
        /// bool flags only ever move from false to true. The multipliers start at 0, so the first
        /// call rebuilds the product unless PlayerData also holds 0.
        /// </summary>
        public double TotalCostMulti
        {
            get
            {
                bool redoCalc = false;

                if (outsourcingMulti != PlayerData.Instance.OutsourcingMulti)
                {
                    redoCalc = true;
                    outsourcingMulti = PlayerData.Instance.OutsourcingMulti;
                }
                if (costReductionMulti != PlayerData.Instance.GetRoomPlayerData(room).costReductionMulti)
                {
                    redoCalc = true;
                    costReductionMulti = PlayerData.Instance.GetRoomPlayerData(room).costReductionMulti;

                }
                if (room == RoomType.Apartment && !cheapApartments && PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.CheapApartments))
                {
                    cheapApartments = true;
                    redoCalc = true;
                }
                if (!makeItRain && IAPContainer.Instance.IsPurchased(IAPKey.MakeItRain))
                {
                    redoCalc = true;
                    makeItRain = true;
                }
                if (redoCalc)
                {
                    totalCostMulti = IcyUtils.Utilities.FixMassiveDouble(outsourcingMulti * costReductionMulti);
                    if (cheapApartments)
                    {
                        totalCostMulti = IcyUtils.Utilities.FixMassiveDouble(totalCostMulti * cheapApartmentsValue);
                    }

                    if (makeItRain)
                    {
                        totalCostMulti = IcyUtils.Utilities.FixMassiveDouble(totalCostMulti * makeItRainValue);
                    }
                }
                return totalCostMulti;
            }
        }

        /// <summary>
        /// Called every frame. If a worker is running and the purchase mode is unchanged, that
        /// worker is left to finish. If the mode changed, the worker is stopped. The method then
        /// checks whether any input moved. Max mode also recalculates when the affordable batch no
        /// longer fits the player's money. Only a stale result starts a new worker, which computes
        /// either the Max batch or the price of a fixed count.
        /// </summary>
        public void CalculateCost()
        {
            RoomGameData gData = PlayerData.Instance.GetRoomGameData(room);
            RoomPlayerData pData = PlayerData.Instance.GetRoomPlayerData(room);

            if (IsCalculating)
            {
                // Same mode as the running worker, so its result will still be valid and there is
                // nothing to restart.
                if (lastMulti == PlayerData.Instance.costMulti)
                    return;

                // The mode changed mid-calculation, so the old worker is stopped before a new one
                // is started on the same fields.
                calculationThread.Interrupt();
                calculationThread.Abort();
                Debug.Log("ABORTING THREAD");
            }

            bool redoCalc = false;
            if (lastMulti != PlayerData.Instance.costMulti)
            {
                redoCalc = true;
            }
            // The getter is read twice; the second read returns the product the first read cached.
            if (lastTotalCostMulti != TotalCostMulti)
            {
                lastTotalCostMulti = TotalCostMulti;
                redoCalc = true;
            }
            if (pData.RoomsOwnedBonus != roomsOwned)
            {
                roomsOwned = pData.RoomsOwnedBonus;
                redoCalc = true;
            }
            //If we cant afford what was last calculated, while in max mode, we need to recalc
            if (PlayerData.Instance.Money < currentCost && currentCount != 0 && PlayerData.Instance.costMulti == CostMulti.Max)
            {
                // Max mode: money fell below the total already calculated for a non-empty batch,
                // so the affordable count must shrink.
                redoCalc = true;
            }
            if (PlayerData.Instance.costMulti == CostMulti.Max)
            {
                //Can the player barely not afford the first purchase? if so, we don't need a new calculation
                if (currentCount == 0 && !redoCalc)
                {

                    // currentCount 0 means not even one room was affordable, and nextCost holds
                    // that room's price. Example: with nextCost 500 and money 300 the old result
                    // stands; with money 600 the method falls through and recalculates.
                    if (PlayerData.Instance.Money < nextCost || currentCost == double.MaxValue)
                    {
                        return;
                    }

                }
                //Can the player still afford the current purchase but not the next one?

                else if(currentCount > 0 && !redoCalc)
                {
                    // The current batch is still affordable and the next one is not, so the result
                    // stands. Example: currentCost 1000, nextCost 1200, money 1100. The result
                    // also stands once the count reaches 15000 or the price has saturated.
                    if ((PlayerData.Instance.Money >= currentCost && PlayerData.Instance.Money < nextCost) || currentCount >= 15000 || currentCost == double.MaxValue)
                    {
                        return;
                    }

                   
                }
            }
            else
            {
                // The price of a fixed number of rooms does not depend on money, so fixed modes
                // recalculate only when an input changed.
                if (!redoCalc)
                    return;
            }
           
           

            // Set before the worker starts, because the worker reads lastTotalCostMulti as its
            // discount.
            lastTotalCostMulti = TotalCostMulti;

            if (PlayerData.Instance.costMulti == CostMulti.Max)
            {
                // The worker runs off the main thread and writes currentCost, nextCost and
                // currentCount only when its loop ends.
                calculationThread = new Thread(() => {
                    GenerateCostMax(gData, pData, PlayerData.Instance.Money);
                });
                calculationThread.Start();
            }
            else
            {
                lastTotalCostMulti = TotalCostMulti;

                calculationThread = new Thread(() => {
                    // multiToVal maps the mode to 1, 10 or 100 rooms. Any other mode gives 0, so
                    // the loop adds nothing and the cost comes out as 0.
                    GenerateCost(CostGenerator.multiToVal(PlayerData.Instance.costMulti), gData, pData);
                });
                calculationThread.Start();
            }

            // Recorded after the worker starts, so the next frame's checks compare against the
            // mode this worker is using.
            lastMulti = PlayerData.Instance.costMulti;
        }
        /// <summary>
        /// Adds up one room price at a time, from the next owned index upward. It stops at the
        /// first total the player cannot afford, at 10000 rooms, or at a saturated price. Example:
        /// prices 100, 110, 121 with money 250 give totals of 100 and 210 (both affordable) and
        /// then 331, which is not. The result is currentCount 2, currentCost 210 and nextCost 331.
        /// </summary>
        private void GenerateCostMax(RoomGameData roomData, RoomPlayerData roomSaveData, double money)
        {

            double exponentBase = IcyUtils.Utilities.FixMassiveDouble(roomData.exponentBase * buildCostExponentFactor);

            double discount = lastTotalCostMulti;


            int count = 0;
            double lastPrice = 0;
            double nextPrice = 0;

            while (true)
            {
                nextPrice = IcyUtils.Utilities.FixMassiveDouble(nextPrice + Generate(roomData, roomSaveData, count, exponentBase, discount));
                // If the very first room is unaffordable, lastPrice keeps that room's price, so
                // currentCost holds it while currentCount stays 0.
                if(count == 0)
                {
                    lastPrice = nextPrice;
                }
                if (nextPrice <= PlayerData.Instance.Money)
                {
                    count++;
                    lastPrice = nextPrice;
                }
                if (count >= 10000 || lastPrice == double.MaxValue)
                    break;
                if (nextPrice > PlayerData.Instance.Money)
                {
                    break;
                }
            }
            // The results are written together at the end, so readers see the previous values
            // until the loop finishes.
            nextCost = nextPrice;
            currentCost = lastPrice;
            currentCount = count;
        }

        //Calculates the amount of money needed to buy x ammount of a particular resource
        public double Generate(RoomGameData roomData, RoomPlayerData roomSaveData, int extraCount, double exponentBase, double discount)
        {
            // The price of a single room at index owned + extraCount is exponentBase^index /
            // discount * basePrice. PowWithPowersOfTen returns the power with a number of tens
            // split off into extraZeroes, and these are multiplied back in after the division.
            // Example: base 1.1, index 2, discount 1, basePrice 100 gives 1.21 * 100 = 121 if no
            // tens were split off.
            long ownedCount = (roomSaveData.roomsOwned + extraCount);
            int extraZeroes;
            double expoResult = IcyUtils.Utilities.PowWithPowersOfTen(exponentBase, ownedCount, out extraZeroes);
            // The first Apartment is free when none are owned yet.
            if (ownedCount == 0 && roomData.roomType == RoomType.Apartment)
                expoResult = 0;
            else
            {
                expoResult = expoResult / discount * roomData.basePrice;
                while (extraZeroes > 0)
                {
                    expoResult *= 10;
                    extraZeroes--;
                }
            }
            return IcyUtils.Utilities.FixMassiveDouble(expoResult);
        }

        /// <summary>
        /// Adds up the prices of count consecutive rooms starting at the owned count, and stores
        /// the same total in both currentCost and nextCost.
        /// </summary>
        private void GenerateCost(int count, RoomGameData roomData, RoomPlayerData roomSaveData)
        {
            double exponentBase = IcyUtils.Utilities.FixMassiveDouble(roomData.exponentBase * buildCostExponentFactor);

            double discount = lastTotalCostMulti;
            double cost = 0;

            for (int i = 0; i < count; i++)
            {
                cost = IcyUtils.Utilities.FixMassiveDouble(cost + Generate(roomData, roomSaveData, i, exponentBase, discount));
            }

            currentCost = cost;
            nextCost = cost;
            Debug.Log("Generate " + count + " Thread Complete");
        }
    }

    /// <summary>
    /// Converts a fixed purchase mode to a room count. Max, or any unlisted mode, returns 0.
    /// </summary>
    private static int multiToVal(CostMulti multi)
    {
        switch (multi)
        {
            case CostMulti.OneTimes:
                return 1;
            case CostMulti.TenTimes:
                return 10;
            case CostMulti.HundredTimes:
                return 100;
        }

        return 0;
    }

    /// <summary>
    /// Direct, uncached and on the calling thread. It builds the discount from PlayerData itself
    /// rather than from TotalCostMulti. Raw powers of the base are added up, and the sum is scaled
    /// by basePrice / discount before each comparison with money. Example: base 1.1, none owned,
    /// discount 1, basePrice 100 and money 250 give 100 + 110, so it returns 210 with count 2. If
    /// the first room is unaffordable it returns 0 with count 0.
    /// </summary>
    public double GenerateCostMax(out long count, RoomGameData roomData, RoomPlayerData roomSaveData, double money)
    {
        count = 0;
        //Effectively take the roomData's exponent and multiply it by cost increase factor
        double exponentBase = (roomData.exponentBase * buildCostExponentFactor);

        long ownedRooms = roomSaveData.roomsOwned;

        double currentPrice = 0;

        double multi = PlayerData.Instance.OutsourcingMulti * roomSaveData.costReductionMulti;

        if (PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.CheapApartments) && roomData.roomType == RoomType.Apartment) multi *= 10000000;
        if (IAPContainer.Instance.IsPurchased(IAPKey.MakeItRain)) multi *= 2;

        double expoResult = Math.Pow(exponentBase, ownedRooms);

        //Loop until you can buy X amount of the current building
        double lastPrice = 0;
        while (true)
        {
            currentPrice += expoResult;

            // The first Apartment is free when none are owned, so its power is removed from the
            // running sum again.
            if(count == 0 && ownedRooms == 0 && roomData.roomType == RoomType.Apartment)
            {
                currentPrice -= expoResult;
            }

            if (currentPrice / multi * roomData.basePrice > money)
            {
                // The last affordable total became infinite after scaling, so saturation is
                // reported as double.MaxValue.
                if (double.IsInfinity(lastPrice / multi * roomData.basePrice))
                    return double.MaxValue;

                currentPrice = lastPrice;
                return currentPrice / multi * roomData.basePrice;
            }
            
            count++;
            lastPrice = currentPrice;

            // Stops before the next multiplication would overflow and reports saturation as
            // double.MaxValue.
            if (expoResult == double.MaxValue || double.IsInfinity(expoResult))
                return double.MaxValue;

            expoResult *= exponentBase;
        }
    }

    /// <summary>
    /// An unknown room type reports true, so callers treat it as still busy.
    /// </summary>
    public bool IsCalculatingCost(RoomType type)
    {
        if (roomCosts.ContainsKey(type))
        {
            return roomCosts[type].IsCalculating;
        }

        return true;
    }

    /// <summary>
    /// Returns whatever the last worker wrote, which may still be the previous result while a new
    /// worker is running.
    /// </summary>
    public double GetCost(RoomType type)
    {
        if (roomCosts.ContainsKey(type))
        {
            return roomCosts[type].currentCost;
        }

        return 0;
    }
    /// <summary>
    /// When nothing is affordable it returns nextCost, the price of the first room, so callers can
    /// show what is needed. Otherwise it returns the total for currentCount rooms.
    /// </summary>
    public double GetCostMax(RoomType type, out long count)
    {
        if (roomCosts.ContainsKey(type))
        {
            count = roomCosts[type].currentCount;

            if (count == 0)
                return roomCosts[type].nextCost;
            else
                return roomCosts[type].currentCost;
        }
        count = 0;
        return 0;
    }
    /// <summary>
    /// Uses the player's current money as the budget.
    /// </summary>
    public double GenerateCostMax(out long count, RoomGameData roomData, RoomPlayerData roomSaveData)
    {
        return GenerateCostMax(out count, roomData, roomSaveData, pData.Money);
    }

    /// <summary>
    /// Max mode maps to a count of 0, which the count overload rejects with -1.
    /// </summary>
    public double GenerateCost(CostMulti multi, RoomGameData roomData, RoomPlayerData roomSaveData)
    {
        return GenerateCost(multiToVal(multi), roomData, roomSaveData);
    }

    //Calculates the amount of money needed to buy x ammount of a particular resource
    public double GenerateCost(int count, RoomGameData roomData, RoomPlayerData roomSaveData)
    {
        //Effectively take the roomData's exponent and multiply it by cost increase factor
        double exponentBase = (roomData.exponentBase * buildCostExponentFactor);

        //Return -1 if the count is <= 0
        if (count < 1) return -1;

        long ownedRooms = roomSaveData.roomsOwned;

        double currentPrice = 0;

        double multi = PlayerData.Instance.OutsourcingMulti * roomSaveData.costReductionMulti;

        if (PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.CheapApartments) && roomData.roomType == RoomType.Apartment) multi *= 10000000;
        if (IAPContainer.Instance.IsPurchased(IAPKey.MakeItRain)) multi *= 2;

        // The powers are added up unscaled and divided by the discount and multiplied by basePrice
        // only once, at the end. Example: count 3, 2 owned, base 1.1, discount 1, basePrice 100
        // gives (1.21 + 1.331 + 1.4641) * 100 = 400.51.
        double expoResult = Math.Pow(exponentBase, ownedRooms);

        //Loop till the count finishes
        for (int i = 0; i < count; i++)
        {
            currentPrice += expoResult;

            // The first Apartment is free when none are owned, so its power is removed from the
            // sum again.
            if (i == 0 && ownedRooms == 0 && roomData.roomType == RoomType.Apartment)
            {
                currentPrice -= expoResult;
            }
            expoResult *= exponentBase;
        }

        
        currentPrice = currentPrice / multi * roomData.basePrice;
        currentPrice = IcyUtils.Utilities.FixMassiveDouble(currentPrice);
        return currentPrice;
    }

    //Gets all of the bonuses applied to current cost
    private double CostMultiplierBonuses(RoomGameData roomData, RoomPlayerData roomSaveData)
    {
        double multiplier = 1;
        double outsourcing = pData.OutsourcingMulti;
        multiplier *= outsourcing;
        return multiplier;
    }

    /// <summary>
    /// Goes through the cached Returns getter. An unknown room type gives 0.
    /// </summary>
    public double GetReturns(RoomType type)
    {
        if (roomReturns.ContainsKey(type))
        {
            return roomReturns[type].Returns;
        }

        return 0;
    }

    public double GetCashPerSecondTotal()
    {
        return totalCashPerSecond;
    }

    /// <summary>
    /// Reading CashPerSecond can also refresh that room's cache and the shared total as a side
    /// effect.
    /// </summary>
    public double GetCashPerSecond(RoomType type)
    {
        if (roomReturns.ContainsKey(type))
        {
            return roomReturns[type].CashPerSecond;
        }

        return 0;
    }

    //Calculates the amount of game resource need to be added at a particular point in time
    public double GenerateReturns(RoomGameData roomData, RoomPlayerData roomSaveData)
    {
        // Uncached counterpart of RoomReturns.Returns. Example: a multiplier of 3, 10 rooms and
        // baseReturnsPrice 2 give 60.
        double multiplier = ReturnsMultiplierBonuses(roomData, roomSaveData);

        //By default, the ammount of resource added is just 1 * the current resource producion multiplier.
        double returns = (multiplier * roomSaveData.RoomsOwnedBonus * roomData.baseReturnsPrice);

        returns = IcyUtils.Utilities.FixMassiveDouble(returns);
        return returns;
    }

     /// <summary>
     /// Recomputes every factor from scratch on each call instead of tracking changes. The
     /// Marc_Iceberg factor is 1 + InvestorMulti * prestige * 0.01; for example, 5 and 10 give 1.5.
     /// Prestigious adds a separate factor of 1 + 0.25 * prestige once prestige is above 1; for
     /// example, prestige 4 gives 2.
     /// </summary>
     private double ReturnsMultiplierBonuses(RoomGameData roomData, RoomPlayerData roomSaveData)
    {
        double multiplier = 1;
        double mallBonus = 1;
        double cafeBonus = 1;
        if (PlayerData.Instance.GetInvestor(InvestorType.Strawberry_Ice) != null && roomData.roomType == RoomType.Cafe)
            cafeBonus = Investor.InvestorMulti(InvestorType.Strawberry_Ice,
                        PlayerData.Instance.GetInvestor(InvestorType.Strawberry_Ice).count);
        if (PlayerData.Instance.GetInvestor(InvestorType.Aunt_Arctica) != null && roomData.roomType == RoomType.ShoppingMall)
            mallBonus = Investor.InvestorMulti(InvestorType.Aunt_Arctica,
                        PlayerData.Instance.GetInvestor(InvestorType.Aunt_Arctica).count);
        double greedIsGoodMulti = IAPContainer.Instance.IsPurchased(IAPKey.GreedIsGood) ? 7 : 1;
        double unlockMod = Unlock.GetUnlockModifier(roomSaveData.RoomsOwnedBonus);
        double synergyBonus = roomSaveData.SynergyMulti;
        double marketingBonus = PlayerData.Instance.MarketingMulti;

        double icebergBonus = PlayerData.Instance.GetInvestor(InvestorType.Marc_Iceberg) == null ? 1 : ((1 + (Investor.InvestorMulti(InvestorType.Marc_Iceberg,
                        PlayerData.Instance.GetInvestor(InvestorType.Marc_Iceberg).count) * PlayerData.Instance.Prestige * 0.01) ));
        double prestigious = 1 + (((PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.Prestigious) && (PlayerData.Instance.Prestige > 1) ? (.25 * PlayerData.Instance.Prestige) : 0)));
        
        double speedUpBonus = roomSaveData.utilityProfitMulti * roomSaveData.speedUpProfitMulti;
        
        
        double upBonus = 1 + ((PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.UpgradeComplete)
            ? (.02 * PlayerData.Instance.OwnedUpgrades) : 0));
        double cheapApartment = roomData.roomType == RoomType.Apartment && PlayerData.Instance.OwnsShopUpgrade(ShopUpgrade.CheapApartments) ? 10 : 1;
        double makeItRain = IAPContainer.Instance.IsPurchased(IAPKey.MakeItRain) ? 1.5 : 1;
        //Multiply by investor 1 (cafe text) and investor 2 (mall text) multipliers 
        multiplier *= (mallBonus * cafeBonus * synergyBonus * marketingBonus * roomSaveData.profitMulti * unlockMod * speedUpBonus * icebergBonus * prestigious * greedIsGoodMulti * upBonus * cheapApartment * makeItRain);
        multiplier = IcyUtils.Utilities.FixMassiveDouble(multiplier);
        return multiplier;

    }
    private double BuildingCountBonus(long rooms)
    {
        double bonus = 1;
       
        return bonus;
        
    }

    /// <summary>
    /// The cost grows 25-fold per index: index 0 costs 100 and index 2 costs 62,500. It is computed
    /// in float through Mathf.Pow before being widened to double.
    /// </summary>
    public static double GenerateAutoclickCost(int idx)
    {
        return 100.0f * Mathf.Pow(25, idx);
    }

    /// <summary>
    /// Only the registered instance clears the static field, so a duplicate destroyed in Awake
    /// leaves the original in place.
    /// </summary>
    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
