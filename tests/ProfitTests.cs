/*
 * Tests how shops earn money in real time. The helper sets how many apartments are owned and
 * returns the room. Each test then runs the room by a tap, a manager or a direct call, sleeps past
 * one run and checks the player's money.
 */
using System.Threading;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class ProfitTests : GameTest
    {
        // an apartment takes 0.6 s of real time (1 s with a manager) and pays 1 a room
        private static void WaitForTheApartment()
        {
            // 700 ms covers one 0.6 s run but not a 1 s managed run. The frame afterwards lets the
            // game see the elapsed time.
            Thread.Sleep(700);
            Frames(1);
        }

        private Room OwnApartments(int rooms)
        {
            StartGame();
            FinishTutorial();
            Player.GetRoomPlayerData(RoomType.Apartment).roomsOwned = rooms;
            // One frame lets the room pick up the new count before it is looked up.
            Frames(1);
            return RoomOf(RoomType.Apartment);
        }

        [Fact]
        public void TappingAnOpenShopStartsItsTimerAndPaysWhenItCompletes()
        {
            var apartment = OwnApartments(5);
            TapWorld(Field<UnityEngine.SpriteRenderer>(apartment, "StoreImage").transform);
            Assert.True(apartment.RoomSaveData.open);

            WaitForTheApartment();
            // 5 rooms × 1 = 5.
            Assert.Equal(5, Player.Money);
            Assert.False(apartment.RoomSaveData.open);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<FloatingMoney>());

            WaitForTheApartment();
            // Without another tap the shop stays closed and pays nothing more.
            Assert.Equal(5, Player.Money);
        }

        [Fact]
        public void AShopWithAManagerRunsByItself()
        {
            var apartment = OwnApartments(5);
            apartment.RoomSaveData.autoBuy = true;
            Frames(1);
            WaitForTheApartment();
            WaitForTheApartment();
            WaitForTheApartment();
            // About 2.1 s covers at least two 1 s runs, so at least 2 × 5 = 10.
            Assert.True(Player.Money >= 10);
        }

        [Fact]
        public void TheAdBoostDoublesProfit()
        {
            var apartment = OwnApartments(5);
            Player.AddToAdBoost();
            apartment.OpenRoom();
            WaitForTheApartment();
            // With the boost, one run pays 2 × 5 = 10.
            Assert.Equal(10, Player.Money);

            // tapped a minute ago, boosted for the last half of it: the one run it completed is doubled
            apartment.OpenRoom();
            apartment.RoomSaveData.dateTimeLastOpened = System.DateTime.Now.AddMinutes(-1);
            Save.adBoostStart = System.DateTime.Now.AddSeconds(-30);
            Frames(1);
            // One more run is completed and doubled: 10 + 10 = 20.
            Assert.Equal(20, Player.Money);
        }

        [Fact]
        public void MoneyShowsWithItsLargeNumberName()
        {
            StartGame();
            GiveMoney(1.5e6);
            Frames(1);
            // 1.5e6 is shown as 1.50 with the word Million.
            Assert.EndsWith(">1.50", Field<TMPro.TextMeshProUGUI>(TopBar.Instance, "moneyTextMesh").text);
            Assert.Equal("Million", Field<TMPro.TextMeshProUGUI>(TopBar.Instance, "definitionTextMesh").text);
        }
    }
}
