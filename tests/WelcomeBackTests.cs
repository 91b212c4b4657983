/*
 * Checks the welcome-back pop-up for money earned while the game was closed. ComeBackAfter plays a
 * game with one managed cafe and the given gems, then stops it. It rewrites the save file so the
 * last-on time and the cafe's last-opened time lie the given span in the past. It then restarts
 * the game, stops the shops and returns the money, which the tests compare after using the
 * pop-up's buttons.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class WelcomeBackTests : GameTest
    {
        private ProfitSinceAway WelcomeBack { get { return Field<ProfitSinceAway>(Player, "WelcomeBackPopUp"); } }

        // a cafe with a manager, left alone for that long
        private double ComeBackAfter(TimeSpan away, int gems)
        {
            StartGame();
            var cafe = Player.GetRoomPlayerData(RoomType.Cafe);
            cafe.roomsOwned = 1;
            cafe.autoBuy = true;
            Player.GetGems(gems);
            StopGame();

            // The save is edited on disk between two runs, so the time away is read by a real
            // load.
            string file = Path.Combine(DataPath, "saveData");
            var save = BinarySerializeSave.Load<SaveData>(file);
            save.timeLastOn = DateTime.Now - away;
            save.rooms[RoomType.Cafe].dateTimeLastOpened = DateTime.Now - away;
            BinarySerializeSave.Save(save, file);
            StartGame();
            Frames(10);
            StopShops();
            return Player.Money;
        }

        [Fact]
        public void EarningsWhileAwayAreAddedAndShownWithTheTimeAway()
        {
            double money = ComeBackAfter(TimeSpan.FromMinutes(10), 0);

            // 600 s of a cafe paying 60 every 3 s
            Assert.InRange(money, 11000, 12100);
            Assert.True(Shown(WelcomeBack));
            Assert.StartsWith("10m", Field<TMPro.TextMeshProUGUI>(WelcomeBack, "timeText").text);

            Tap(ButtonOf(WelcomeBack, "adButton"));
            Frames(10);
            // The ad button doubles the amount.
            Assert.Equal(2 * money, Player.Money, 6);
        }

        [Fact]
        public void TheGemButtonTriplesTheEarningsForThreeGems()
        {
            double money = ComeBackAfter(TimeSpan.FromMinutes(10), 3);

            Tap(ButtonOf(WelcomeBack, "gemButton"));
            var confirm = Field<PopUps.SpendGemsPopUp>(Player, "spendGemsPopUp");
            Frames(5);
            Assert.True(Shown(confirm));
            Tap(ButtonOf(confirm, "yesGemButton"));
            // Spending all three gems triples it.
            Assert.Equal(3 * money, Player.Money, 6);
            Assert.Equal(0, Player.Gems);
        }

        [Fact]
        public void LessThanAMinuteAwayShowsNothing()
        {
            // 55 seconds is under a minute, so no pop-up appears.
            ComeBackAfter(TimeSpan.FromSeconds(55), 0);
            Assert.False(Shown(WelcomeBack));
        }
    }
}
