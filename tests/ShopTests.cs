/*
 * Buys shops through the UI: each room has a closed panel before its first purchase and an open
 * one after, both with a buyButton. Costs come from CostGenerator for a chosen multiplier, and
 * money is given in exact amounts so the leftover can be checked. The tests cover the first
 * purchase, the buy-count cycle from TenTimes through Max back to OneTimes, too little money, and
 * the profit milestone at ten rooms.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class ShopTests : GameTest
    {
        private static Button BuyButton(RoomType type, bool closed)
        {
            // The closed flag picks closedRoomUI or openRoomUI for the room.
            return ButtonOf(Field<RoomUIPanel>(RoomOf(type), closed ? "closedRoomUI" : "openRoomUI"), "buyButton");
        }

        private static double CostOf(RoomType type, CostMulti multi)
        {
            return CostGenerator.Instance.GenerateCost(multi, Player.GetRoomGameData(type), Player.GetRoomPlayerData(type));
        }

        [Fact]
        public void TheFirstPurchaseOpensTheShop()
        {
            StartGame();
            FinishTutorial();
            GiveMoney(CostOf(RoomType.Cafe, CostMulti.OneTimes));

            Tap(BuyButton(RoomType.Cafe, true));
            Frames(1);

            Assert.Equal(1, Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned);
            Assert.Equal(0, Player.Money, 6);
            Assert.True(Field<RoomUIPanel>(RoomOf(RoomType.Cafe), "closedRoomUI").AreShuttersUp);
            // The first purchase raises the shutters, adds three builders and a penguin wearing
            // the room's Peon1ID skin.
            Assert.Equal(3, RoomOf(RoomType.Cafe).GetComponentsInChildren<BuilderNPC>().Length);
            Assert.Contains(RoomOf(RoomType.Cafe).GetComponentsInChildren<NPC>(), npc => npc.selectedSkin == RoomOf(RoomType.Cafe).Peon1ID);
        }

        [Fact]
        public void TheMultiplierButtonCyclesAndBuysThatManyAtTheGeneratedCost()
        {
            StartGame();
            FinishTutorial();
            var buyCount = Object.FindObjectsOfType<BuyCountButton>()[0];
            Tap(buyCount);
            Assert.Equal(CostMulti.TenTimes, Player.costMulti);
            Assert.Equal("X 10", Field<TMPro.TextMeshProUGUI>(buyCount, "countText").text);

            double cost = CostOf(RoomType.Workshop, CostMulti.TenTimes);
            // One unit more than the cost is given, so exactly 1 should remain.
            GiveMoney(cost + 1);
            Tap(BuyButton(RoomType.Workshop, true));
            Assert.Equal(10, Player.GetRoomPlayerData(RoomType.Workshop).roomsOwned);
            Assert.Equal(1, Player.Money, 3);

            Tap(buyCount);
            Tap(buyCount);
            Assert.Equal(CostMulti.Max, Player.costMulti);
            // With 1 % more than a hundred rooms cost, MAX buys exactly 100, bringing the workshop
            // from 10 to 110 through the open panel.
            GiveMoney(CostOf(RoomType.Workshop, CostMulti.HundredTimes) * 1.01);
            long count;
            double maxCost = CostGenerator.Instance.GetCostMax(RoomType.Workshop, out count);
            Assert.Equal(100, count);
            Tap(BuyButton(RoomType.Workshop, false));
            Assert.Equal(110, Player.GetRoomPlayerData(RoomType.Workshop).roomsOwned);

            Tap(buyCount);
            // One more tap from Max returns to OneTimes.
            Assert.Equal(CostMulti.OneTimes, Player.costMulti);
        }

        [Fact]
        public void TooLittleMoneyBuysNothing()
        {
            StartGame();
            FinishTutorial();
            // Half the bank's price buys nothing and leaves its buy button disabled.
            GiveMoney(CostOf(RoomType.Bank, CostMulti.OneTimes) / 2);
            Tap(BuyButton(RoomType.Bank, true));
            Assert.Equal(0, Player.GetRoomPlayerData(RoomType.Bank).roomsOwned);
            Assert.False(BuyButton(RoomType.Bank, true).interactable);
        }

        [Fact]
        public void AMilestoneMultipliesTheShopsProfitAndShowsANotification()
        {
            StartGame();
            FinishTutorial();
            Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned = 9;
            // With 9 cafes owned, two frames let the returns update before the baseline is read.
            Frames(2);
            double before = CostGenerator.Instance.GetReturns(RoomType.Cafe);
            GiveMoney(CostOf(RoomType.Cafe, CostMulti.OneTimes));

            Tap(BuyButton(RoomType.Cafe, false));
            Frames(2);

            // The return per room, before / 9, times 10 rooms, times the milestone's 3, is the new
            // total.
            Assert.Equal(before / 9 * 10 * 3, CostGenerator.Instance.GetReturns(RoomType.Cafe), 6);
            var notifications = Notifications.GameNotificationManager.Instance;
            Assert.True(Field<GameObject>(notifications, "banner").activeSelf);
            Assert.Equal("Cafe Profit", Field<TMPro.TextMeshProUGUI>(notifications, "titleText").text);
            Assert.Equal("X3", Field<TMPro.TextMeshProUGUI>(notifications, "bodyText").text);
        }
    }
}
