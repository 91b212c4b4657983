/*
 * Checks the upgrades pop-up and what upgrades do to a shop: which upgrades the panel lists,
 * buying one or all that the money covers, the tab alert, and how profit, speed and cost-reduction
 * upgrades change a cafe's figures. OpenUpgrades gives one apartment and one cafe after the
 * tutorial, stops the shops and opens the pop-up, so the panel tests start from the same list.
 * Buttons reads the panel's button objects in order, and the tests match them against the start of
 * Player.Upgrades.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class UpgradesTests : GameTest
    {
        private static UpgradesPanel Panel { get { return Object.FindObjectsOfType<UpgradesPanel>()[0]; } }

        private static List<UpgradesPanelButton> Buttons { get { return Field<List<GameObject>>(Panel, "upgradeButtons").Select(b => b.GetComponent<UpgradesPanelButton>()).ToList(); } }

        private void OpenUpgrades()
        {
            StartGame();
            FinishTutorial();
            Player.GetRoomPlayerData(RoomType.Apartment).roomsOwned = 1;
            Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned = 1;
            StopShops();
            OpenUpgradesPopUp();
        }

        [Fact]
        public void ThePanelListsTheCheapestUpgradesAndBuysOneWhenAffordable()
        {
            OpenUpgrades();
            Assert.Equal(20, Buttons.Count);
            // The panel shows the first 20 of Player.Upgrades, in the same order.
            Assert.Equal(Player.Upgrades.Take(20), Buttons.Select(b => b.upgrade));
            var manager = Buttons[0];
            Assert.Equal(UpgradeType.AutoBuy, manager.upgrade.upgrade_type);
            // No money has been given yet, so the first button, the apartment's manager, cannot be
            // pressed.
            Assert.False(Field<PressedDownButton>(manager, "purchaseButton").interactable);

            GiveMoney(manager.Cost);
            Frames(1);
            Tap(Field<PressedDownButton>(manager, "purchaseButton"));

            Assert.True(Player.GetRoomPlayerData(RoomType.Apartment).autoBuy);
            // Exactly its cost was given, so money falls to zero. The upgrade leaves the list,
            // while the panel still shows 20.
            Assert.Equal(0, Player.Money, 6);
            Assert.DoesNotContain(manager.upgrade, Player.Upgrades);
            Assert.Equal(20, Buttons.Count);
            // The new manager shows up as an NPC in the apartment wearing its boss skin.
            Assert.Contains(RoomOf(RoomType.Apartment).GetComponentsInChildren<NPC>(), npc => npc.selectedSkin == RoomOf(RoomType.Apartment).BossID);
        }

        [Fact]
        public void BuyAllBuysEveryAffordableUpgradeInOrder()
        {
            OpenUpgrades();
            var firstThree = Player.Upgrades.Take(3).ToList();
            // One more than the three cheapest cost together, so buying all leaves exactly 1,
            // provided the fourth upgrade costs more than that.
            GiveMoney(firstThree.Sum(u => u.Upgrade_Cost) + 1);
            Frames(2);

            Tap(Field<Button>(Panel, "BuyAllUpgradesButton"));

            Assert.All(firstThree, u => Assert.DoesNotContain(u, Player.Upgrades));
            Assert.Equal(1, Player.Money, 6);
            Assert.True(Player.GetRoomPlayerData(RoomType.Apartment).autoBuy);
            Assert.Equal(3, Player.GetRoomPlayerData(RoomType.Apartment).profitMulti);
        }

        [Fact]
        public void TheTabAlertShakesWhenAnUpgradeIsAffordable()
        {
            StartGame();
            FinishTutorial();
            var alert = Object.FindObjectsOfType<UpgradeAlert>()[0];
            Assert.False(Field<GameObject>(alert, "shaker").activeSelf);

            // Money enough for the second upgrade in the list turns the shaker on.
            GiveMoney(Player.Upgrades[1].Upgrade_Cost);
            Frames(2);
            Assert.True(Field<GameObject>(alert, "shaker").activeSelf);
        }

        // what each kind of upgrade does to a cafe (3 s, 60 a room, 60 for the first room)
        [Fact]
        public void SpeedCostAndProfitUpgradesChangeTheShopsNumbers()
        {
            StartGame();
            var cafe = RoomOf(RoomType.Cafe);
            cafe.RoomSaveData.roomsOwned = 1;
            Frames(2);
            double returns = CostGenerator.Instance.GetReturns(RoomType.Cafe);

            // Each purchase is made with true as the second argument and no money given, and each
            // must succeed.
            Assert.True(cafe.PurchaseUpgrade(new Upgrade { room_type = RoomType.Cafe, upgrade_type = UpgradeType.MultiplyProfit, value = 3 }, true));
            Assert.True(cafe.PurchaseUpgrade(new Upgrade { room_type = RoomType.Cafe, upgrade_type = UpgradeType.BuildSpeedUp, value = 25 }, true));
            Assert.True(cafe.PurchaseUpgrade(new Upgrade { room_type = RoomType.Cafe, upgrade_type = UpgradeType.CostReduction, value = 20 }, true));
            Frames(2);

            Assert.Equal(3 * returns, CostGenerator.Instance.GetReturns(RoomType.Cafe), 6);
            // A 25 % build speed-up gives 4/3, matching 1 / (1 − 0.25). A 20 % cost reduction
            // gives 1.25, matching 1 / (1 − 0.2).
            Assert.Equal(4d / 3, cafe.RoomSaveData.speedUpSpeedMulti, 6);
            Assert.Equal(1.25, cafe.RoomSaveData.costReductionMulti, 5);
            // With one cafe owned, the next costs 60 × 1.15 × buildCostExponentFactor, divided by
            // the 1.25 reduction.
            Assert.Equal(60 * 1.15 * CostGenerator.buildCostExponentFactor / 1.25, CostGenerator.Instance.GenerateCost(1, Player.GetRoomGameData(RoomType.Cafe), cafe.RoomSaveData), 5);
            // With false and a cost of 1, and still no money given, the purchase is refused.
            Assert.False(cafe.PurchaseUpgrade(new Upgrade { room_type = RoomType.Cafe, upgrade_type = UpgradeType.MultiplyProfit, value = 3, upgrade_cost = 1 }, false));
        }
    }
}
