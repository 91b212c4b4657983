/*
 * Checks the game's formulas directly, mostly on static helpers or fresh data objects: room build
 * costs and the MAX count, unlock thresholds and multipliers, prestige and investor costs,
 * research effects, number and time formatting, and what survives a save and restart. The cost,
 * research and save tests start a game first and read room data from the running player.
 */
using System;
using System.Linq;
using IcyUtils;
using Xunit;

namespace EmpirePenguins.Tests
{
    /// <summary>The rules the game rests on: costs, milestones, prestige, research, numbers, the save.</summary>
    public class RulesTests : GameTest
    {
        [Fact]
        public void CostsSumEachRoomsPriceAndMaxCountsWhatTheMoneyBuys()
        {
            StartGame();
            var data = Player.GetRoomGameData(RoomType.Cafe);
            var cafe = Player.GetRoomPlayerData(RoomType.Cafe);
            // Each room's price is basePrice times growth raised to the number of rooms already
            // owned, so ten rooms from none sum the powers 0 to 9.
            double growth = data.exponentBase * CostGenerator.buildCostExponentFactor;
            double ten = Enumerable.Range(0, 10).Sum(i => data.basePrice * Math.Pow(growth, i));
            Assert.Equal(ten, CostGenerator.Instance.GenerateCost(10, data, cafe), 6);
            // Asking for zero rooms gives -1, and the first apartment costs 0.
            Assert.Equal(-1, CostGenerator.Instance.GenerateCost(0, data, cafe));
            Assert.Equal(0, CostGenerator.Instance.GenerateCost(1, Player.GetRoomGameData(RoomType.Apartment), Player.GetRoomPlayerData(RoomType.Apartment)));

            long count;
            // With 1 % more than the cost of ten, MAX buys exactly 10; half the base price buys
            // none.
            Assert.Equal(ten, CostGenerator.Instance.GenerateCostMax(out count, data, cafe, ten * 1.01), 6);
            Assert.Equal(10, count);
            CostGenerator.Instance.GenerateCostMax(out count, data, cafe, data.basePrice / 2);
            Assert.Equal(0, count);

            // the worker thread's MAX agrees with the direct sum
            Player.ChangeCostMulti(CostMulti.Max);
            // MAX mode with the same money must give the same cost and count as the direct call.
            GiveMoney(ten * 1.01);
            Assert.Equal(ten, CostGenerator.Instance.GetCostMax(RoomType.Cafe, out count), 6);
            Assert.Equal(10, count);

            cafe.roomsOwned = 5;
            // With 5 already owned, the next ten use the powers 5 to 14.
            Assert.Equal(Enumerable.Range(5, 10).Sum(i => data.basePrice * Math.Pow(growth, i)), CostGenerator.Instance.GenerateCost(10, data, cafe), 6);
        }

        [Fact]
        public void UnlockThresholdsGiveLevelsAndEverySeventhLevelARiseInTheMultiplier()
        {
            // Counts below the first threshold give level -1; 20000 reaches the last index of
            // unlockThresholds.
            Assert.Equal(-1, Unlock.GetLevel(9));
            Assert.Equal(Unlock.unlockThresholds.Length - 1, Unlock.GetLevel(20000));
            Assert.Equal(1, Unlock.GetUnlockModifier(9));
            // At 125 buildings the modifier is 3^6 = 729, and at 150 it is four times that, 2916.
            Assert.Equal(Math.Pow(3, 6), Unlock.GetUnlockModifier(125));
            Assert.Equal(Math.Pow(3, 6) * 4, Unlock.GetUnlockModifier(150));
            Assert.Equal(4, Unlock.GetCurrentUnlockModifierByLevel(6));
            Assert.True(Unlock.IsJustReached(24, 1));
            Assert.False(Unlock.IsJustReached(25, 24));
            Assert.Equal(75, Unlock.GetBuildingsForNextLevel(60));

            var data = Unlock.GetUnlockData(30);
            Assert.Equal(3, data.level);
            Assert.Equal(25, data.bot);
            Assert.Equal(50, data.top);
            // 30 sits between the level's bounds 25 and 50, so the slider reads (30 - 25) / (50 -
            // 25) = 0.2.
            Assert.Equal(0.2f, Unlock.CalcSliderVal(data, 30), 5);
            Assert.True(Unlock.GetUnlockData(15000).complete);
            // With no buildings the next target is 10.
            Assert.Equal(10, Unlock.GetUnlockData(0).top);
        }

        [Fact]
        public void PrestigeIsTheSeventhRootOfMoneyInHundredMillionsLessWhatInvestorsCost()
        {
            // 128e8 is 128 hundred millions, 2^7, whose seventh root is 2.
            Assert.Equal(2, SaveData.Prestige(128e8), 6);
            Assert.Equal(8, Investor.CalcCost(3));
            Assert.Equal(7, new Investor(InvestorType.Elon_Tusk) { count = 3 }.CostTotal);

            var save = new SaveData { AllTimeMoney = 128e8, ExtraPrestige = 5 };
            save.investors[(int)InvestorType.Chill_Gates].count = 2;
            // 2 from money plus 5 extra, less 3 for two investors, gives 4; a third investor
            // raises the cost to 7 and leaves 0.
            Assert.Equal(4, save.CashToPrestige(), 6);
            save.investors[(int)InvestorType.Chill_Gates].count = 3;
            Assert.Equal(0, save.CashToPrestige(), 6);

            // nothing bought leaves the game as it is
            Assert.Equal(0, Investor.InvestorMulti(InvestorType.Chill_Gates, 0));
            Assert.Equal(0, Investor.InvestorMulti(InvestorType.Quack_Sparrow, 0));
            foreach (var type in new[] { InvestorType.Strawberry_Ice, InvestorType.Aunt_Arctica, InvestorType.Elon_Tusk })
                Assert.Equal(1, Investor.InvestorMulti(type, 0));
            Assert.True(Investor.InvestorMulti(InvestorType.Marc_Iceberg, 0) > 0);
        }

        [Fact]
        public void ResearchLevelsSpeedUpShopsOrRaiseTheirProfitAndGrowEveryFewLevels()
        {
            StartGame();
            var cafe = new RoomPlayerData();
            // Level 1 applies 1.25 twice to speed and leaves profit at 1 for the cafe.
            Utility.GenerateUtility(1, Player.GetRoomGameData(RoomType.Cafe), cafe);
            Assert.Equal(1.25 * 1.25, cafe.utilitySpeedMulti, 6);
            Assert.Equal(1, cafe.utilityProfitMulti);

            // a shop of a second or less gets profit instead of speed
            var apartment = new RoomPlayerData();
            Utility.GenerateUtility(0, Player.GetRoomGameData(RoomType.Apartment), apartment);
            Assert.Equal(1, apartment.utilitySpeedMulti);
            Assert.Equal(1.25, apartment.utilityProfitMulti, 6);

            // The marketing percent is 25 up to level 39 and 30 from level 40.
            Assert.Equal(25, new Marketing(39).Percent);
            Assert.Equal(30, new Marketing(40).Percent);
            Assert.Equal(95, new Outsourcing(10000).Percent);

            // each level adds its own percent; outsourcing stops at 95 %
            Assert.Equal(1, Marketing.GenerateMarketing(40) / (Math.Pow(1.25, 40) * 1.3), 6);
            Assert.Equal(1, Outsourcing.GenerateOutsourcing(30) / (Math.Pow(2, 30) / 0.45), 5);
            // Even at level 300 the outsourcing multiplier stays below double.MaxValue.
            Assert.NotEqual(double.MaxValue, Outsourcing.GenerateOutsourcing(300));

            // synergy levels 0 to 12: only level 3 (every apartment) raises the restaurant
            Save.synergy = 12;
            Player.GetRoomPlayerData(RoomType.Apartment).roomsOwned = 10;
            Assert.Equal(1.7, Synergy.GenerateSynergyMulti(Player.GetRoomGameData(RoomType.Restaurant)), 6);
            // Synergy duration is 60 plus 15 per level, so 120 at level 4.
            Assert.Equal(60 + 15 * 4, new Synergy(4).Duration);
            Assert.Equal("Every Apartment increases all Science Center profits by 7%", new Synergy(9).ResearchDescription);
            // Hurrying at 1 costs 1 whatever the full cost.
            Assert.Equal(1, Research.HurryUpCost(1, 1e9));
            Assert.True(new Utility(1).Cost > new Utility(0).Cost);
        }

        [Fact]
        public void LargeNumbersShowWithTheirNameAndTimesAsDaysHoursMinutesSeconds()
        {
            Assert.Equal("12,345", Utilities.LargeNumToString(12345));
            // 999999 has no name, while 2e9 shows as "2.00" with its name kept apart.
            Assert.Equal("", Utilities.CostToMoneyDefine(999999));
            Assert.Equal("2.00", Utilities.LargeNumToString(2e9));
            // Infinity is clamped to double.MaxValue, which still gets a name.
            Assert.Equal(double.MaxValue, Utilities.FixMassiveDouble(double.PositiveInfinity));
            Assert.NotEqual("", Utilities.CostToMoneyDefine(double.MaxValue));
            // 26 hours and 5 seconds show as "1d 02h", the seconds dropped.
            Assert.Equal("1d 02h", new TimeConfiguration(26 * 3600 + 5).TimeToString());
            Assert.Equal("45s", Utilities.SecondsTimeString(45, "N0"));
            // The buy multiplier wraps from Max back to OneTimes.
            Assert.Equal(CostMulti.OneTimes, CostMulti.Max.Next());
        }

        [Fact]
        public void TheSaveKeepsRoomsUpgradesResearchInvestorsAndSettings()
        {
            StartGame();
            FinishTutorial();
            var cafe = RoomOf(RoomType.Cafe);
            cafe.RoomSaveData.roomsOwned = 12;
            var upgrade = Player.Upgrades.First(u => u.room_type == RoomType.Cafe && u.upgrade_type == UpgradeType.MultiplyProfit);
            cafe.PurchaseUpgrade(upgrade, true);
            Player.StartResearch(ResearchType.Synergy);
            Player.AddExtraPrestige(3);
            Player.PurchaseInvestor(InvestorType.Aunt_Arctica);
            Player.AcquirePermanentUpgrade(ShopUpgrade.Geek);
            Player.musicMute = true;
            int upgradesLeft = Player.Upgrades.Count;

            // Restart reloads from the save, so every change above must come back from it.
            Restart();

            Assert.Equal(12, Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned);
            // The bought MultiplyProfit upgrade leaves the cafe's profit multiplier at 3.
            Assert.Equal(3, Player.GetRoomPlayerData(RoomType.Cafe).profitMulti);
            Assert.Equal(upgradesLeft, Player.Upgrades.Count);
            Assert.True(Player.Researching);
            Assert.Equal(ResearchType.Synergy, Player.researchType);
            Assert.Equal(1, Player.GetInvestor(InvestorType.Aunt_Arctica).count);
            // 3 extra prestige, then one investor bought, leave 2.
            Assert.Equal(2, Player.Prestige);
            Assert.True(Player.OwnsShopUpgrade(ShopUpgrade.Geek));
            Assert.True(Player.musicMute);
            Assert.Equal(TutorialPhase.Finished, Player.TutorialPhase);
        }
    }
}
