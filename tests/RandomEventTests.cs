/*
 * Exercises the game's random events from the player's side: balloons, a flying object whose cash
 * flows into the welcome-back pop-up, penguin speech bubbles, and the news pop-up with its five
 * kinds of offer. Each test first calls StartPlaying, then triggers an event through the event
 * manager or an on-screen button, advances frames, and compares money, gems, rooms, research and
 * upgrades before and after. The news tests share Kind, which sorts a story by a phrase in its top
 * text; a story that matches none of the phrases, or more than one, makes Single throw and fails
 * the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RandomEvents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class RandomEventTests : GameTest
    {
        private static RandomEventManager Events { get { return RandomEventManager.Instance; } }

        /// <summary>
        /// Read again on every access, so it always gives the pop-up held by the manager's
        /// newsPopUp field at that moment.
        /// </summary>
        private static RandomEventPopUp News { get { return Field<RandomEventPopUp>(Events, "newsPopUp"); } }

        /// <summary>
        /// Returns the shown text of one named text field of the news pop-up, such as topText or
        /// secondOptionText.
        /// </summary>
        private static string NewsText(string field)
        {
            return Field<TMPro.TextMeshProUGUI>(News, field).text;
        }

        // the kind of news, told by its story
        private static string Kind(string topText)
        {
            // Each entry is phrase:kind, split at the colon; Single demands that exactly one
            // phrase occurs in the text, so a top text containing "through the roof" yields
            // "research".
            return new[] { "competition:buildings", "working so hard:gems", "investments:prestige", "through the roof:research", "profits are amazing:upgrade" }
                .Select(k => k.Split(':')).Single(k => topText.Contains(k[0]))[1];
        }

        /// <summary>
        /// Starts a game and finishes the tutorial; every test in this class begins with it.
        /// </summary>
        private void StartPlaying()
        {
            StartGame();
            FinishTutorial();
        }

        [Fact]
        public void ATappedBalloonPaysItsShareAndPops()
        {
            StartPlaying();
            Events.GenerateBalloons();
            var balloons = UnityEngine.Object.FindObjectsOfType<BalloonRandomEvent>();
            // Generation must give between 5 and 10 balloons, and the first one must carry a
            // positive cash amount.
            Assert.InRange(balloons.Length, 5, 10);
            double cash = Field<double>(balloons[0], "cash");
            Assert.True(cash > 0);

            Tap(balloons[0]);
            // Money equals the balloon's cash exactly, so the tap is the only income since the
            // start.
            Assert.Equal(cash, Player.Money, 6);
            // Unity's overloaded equality reports a destroyed object as null, which is how the pop
            // is seen.
            Assert.True(balloons[0] == null);
            Assert.Equal(balloons.Length - 1, UnityEngine.Object.FindObjectsOfType<BalloonRandomEvent>().Length);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<FloatingMoney>());
        }

        [Fact]
        public void ATappedFlyerPaysThenItsCashOpensTheGeneralisedPopUpThatDoublesIt()
        {
            StartPlaying();
            Events.GenerateFlyingEvent();
            var flyer = UnityEngine.Object.FindObjectsOfType<FlyingRandomEvent>().Single();
            Tap(flyer);
            // The money after the tap is taken as the flyer's payout, since nothing else has paid
            // yet.
            double cash = Player.Money;
            Assert.True(cash > 0);
            Assert.True(flyer == null);

            var popUp = Field<ProfitSinceAway>(Player, "WelcomeBackPopUp");
            Assert.False(Shown(popUp));
            // up to 50 bills fly to the top, one a frame at most
            for (int i = 0; i < 100 && !Shown(popUp); i++)
                Frames(1);
            // The wait is capped at 100 frames; by then the pop-up must be showing and every
            // CashFlyObject gone.
            Assert.True(Shown(popUp));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<CashFlyObject>());
            // The welcome-back pop-up is reused here: its earned money is the flyer's cash, and
            // its time text stays empty.
            Assert.Equal(cash, Field<double>(popUp, "MoneyEarned"));
            Assert.Equal("Look what you found, Boss!", Field<TMPro.TextMeshProUGUI>(popUp, "speechBubbleText").text);
            Assert.Equal("", Field<TMPro.TextMeshProUGUI>(popUp, "timeText").text);

            // After the ad button and ten frames the player holds twice the flyer's cash.
            Tap(ButtonOf(popUp, "adButton"));
            Frames(10);
            Assert.Equal(2 * cash, Player.Money, 6);
        }

        [Fact]
        public void APenguinsSpeechBubbleAppearsInTimeAndPaysWhenTapped()
        {
            StartPlaying();
            // Restart reloads the game with one cafe owned before the bubble clock runs.
            Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned = 1;
            Restart();
            // the cheap upgrades owned, so that the earnings are the smaller part
            while (Player.GetCheapestUpgrades(1) < CostGenerator.Instance.GetCashPerSecondTotal() * 3000)
            {
                // The first listed upgrade is bought each pass, with one frame after it, until the
                // cheapest single upgrade costs at least 3000 seconds of total earnings.
                RoomOf(Player.Upgrades[0].room_type).PurchaseUpgrade(Player.Upgrades[0], true);
                Frames(1);
            }
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<NPC>(), npc => npc.SpeechBubbleActive);

            // After 41 frames of one second, exactly one penguin must be showing a bubble.
            Frames(41, 1f);
            var penguin = UnityEngine.Object.FindObjectsOfType<NPC>().Single(npc => npc.SpeechBubbleActive);
            double money = Player.Money;
            Tap(Field<Button>(penguin, "speechBubble"));

            Assert.False(penguin.SpeechBubbleActive);
            Assert.Equal(NPC.AnimState.BackFlip, penguin.state);
            // the low flat profit: 20 to 40 minutes of earnings, here less than its cap of 0.9 to 1.3 times the cheapest upgrade
            double perSecond = CostGenerator.Instance.GetCashPerSecondTotal();
            // 1200 and 2400 seconds are the 20 and 40 minutes; the loop above raised the cheapest
            // upgrade to at least 3000 seconds, so even its 0.9 cap is 2700 seconds, above this
            // range.
            Assert.InRange(Player.Money - money, perSecond * 1200, perSecond * 2400);
        }

        [Fact]
        public void AnotherSpeechBubbleWaitsThreeMinutesForEachOneShown()
        {
            StartPlaying();
            foreach (var room in Player.GameRooms)
                room.RoomSaveData.roomsOwned = 1;
            Restart();
            // Counts after 41, 121 and 271 seconds read one, still one, then two, so the second
            // bubble appears only well after the first.
            Frames(41, 1f);
            Assert.Equal(1, Player.SpeechBubbles);
            Frames(80, 1f);
            Assert.Equal(1, Player.SpeechBubbles);
            Frames(150, 1f);
            Assert.Equal(2, Player.SpeechBubbles);
        }

        [Fact]
        public void EachKindOfNewsPaysItsOption()
        {
            StartPlaying();
            // Five apartments are owned, so the free-buildings story can be chosen.
            var apartments = Player.GetRoomPlayerData(RoomType.Apartment);
            apartments.roomsOwned = 5;
            // a free manager would otherwise pay by the clock while the options are checked
            StopShops();
            var seen = new HashSet<string>();
            // Up to 200 news items are spawned until all five kinds have been seen; the last
            // assertion fails if chance misses one.
            for (int i = 0; i < 200 && seen.Count < 5; i++)
            {
                Tap(UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == "SpawnNews"));
                Frames(5);
                Assert.True(Shown(News));
                string kind = Kind(NewsText("topText")), option = NewsText("secondOptionText");
                // State is recorded before taking the offer, so each kind's change can be checked
                // exactly.
                long rooms = apartments.roomsOwned;
                int gems = Player.Gems;
                var levels = new[] { ResearchType.Utility, ResearchType.Marketing, ResearchType.Outsourcing, ResearchType.Synergy }.ToDictionary(t => t, Player.ResearchLevel);
                double prestige = Player.ExtraPrestige, money = Player.Money;
                var upgrade = Player.Upgrades[0];

                // The option button takes the offer whose wording was read from secondOptionText.
                Tap(Field<Button>(News, "randomOptionButton"));
                Frames(5);
                Assert.False(Shown(News));
                switch (kind)
                {
                    case "buildings":
                        // The leading number of the text is the count added: "2 FREE APARTMENT"
                        // must raise the rooms by 2.
                        Assert.Equal(rooms + long.Parse(option.Split(' ')[0]), apartments.roomsOwned);
                        Assert.EndsWith(" FREE APARTMENT", option);
                        break;
                    case "gems":
                        // Between 1 and 3 gems are given, and the text begins with that same
                        // number.
                        Assert.InRange(Player.Gems - gems, 1, 3);
                        Assert.StartsWith(Player.Gems - gems + " FREE GEM", option);
                        break;
                    case "prestige":
                        Assert.Equal(prestige + 10, Player.ExtraPrestige);
                        Assert.Equal("10 FREE PRESTIGE POINTS", option);
                        break;
                    case "research":
                        // The second word of the option names the line, parsed without regard to
                        // case; that line rises one level and no research is left running.
                        var line = (ResearchType)Enum.Parse(typeof(ResearchType), option.Split(' ')[1], true);
                        Assert.Equal(levels[line] + 1, Player.ResearchLevel(line));
                        Assert.False(Player.Researching);
                        break;
                    case "upgrade":
                        // The free upgrade leaves the list, joins its room's owned upgrades and
                        // costs nothing.
                        Assert.DoesNotContain(upgrade, Player.Upgrades);
                        Assert.Contains(upgrade, Player.GetRoomPlayerData(upgrade.room_type).ownedUpgrades);
                        Assert.Equal(money, Player.Money, 6);
                        break;
                }
                seen.Add(kind);
            }
            Assert.Equal(5, seen.Count);
        }

        [Fact]
        public void NewsLeavesOutFreeBuildingsWithoutRoomsResearchWhileOneRunsAndUpgradesWhenNoneAreLeft()
        {
            StartPlaying();
            // With a research running, an empty upgrade list and no apartments, 30 news items may
            // only offer gems or prestige.
            Player.StartResearch(ResearchType.Marketing);
            Player.Upgrades.Clear();
            var seen = new HashSet<string>();
            for (int i = 0; i < 30; i++)
            {
                Events.GenerateRandomEvent(RandomEventManager.RandomEventType.News);
                seen.Add(Kind(NewsText("topText")));
            }
            // Sorting the set lets it compare in a fixed order with the two expected kinds.
            Assert.Equal(new[] { "gems", "prestige" }, seen.OrderBy(k => k));
        }

        [Fact]
        public void AFreeUpgradeTakenWhenNoneAreLeftClosesTheNews()
        {
            StartPlaying();
            // News is regenerated until the upgrade offer shows; the list is then emptied before
            // the offer is taken, and the pop-up must still close with no exceptions recorded.
            do
                Events.GenerateRandomEvent(RandomEventManager.RandomEventType.News);
            while (Kind(NewsText("topText")) != "upgrade");
            Player.Upgrades.Clear();
            Tap(Field<Button>(News, "randomOptionButton"));
            Frames(5);
            Assert.False(Shown(News));
            Assert.Empty(Host.Exceptions);
        }
    }
}
