/*
 * Exercises the rewarded-video offers reached from the side panel: the ad profit boost, the daily
 * time warps, the free daily gem, the extra prestige video and the retry after a failed video. The
 * helpers start each game past the tutorial, open pop-ups through the side panel's buttons and
 * read fields by name. Watch plays the ad behind a button. Daily limits are tested by moving the
 * stored time of the last claim back a day and a minute, then running frames so the side panel
 * offers it again. BoostHoursLeft turns Player.AdBoostEnd into hours from now, so each boost check
 * allows a small window below a whole number of hours.
 */
using System;
using PopUps;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class VideoRewardsTests : GameTest
    {
        private static SidePanelGrid Side { get { return UnityEngine.Object.FindObjectsOfType<SidePanelGrid>()[0]; } }

        private static double BoostHoursLeft { get { return (Player.AdBoostEnd - DateTime.Now).TotalHours; } }

        private DoubleProfitPopUp OpenAdBoost()
        {
            StartAfterTutorial();
            Tap(ButtonOf(Side, "adBoostButton"));
            return Field<DoubleProfitPopUp>(Side, "WatchVideoPopUp");
        }

        private void StartAfterTutorial()
        {
            StartGame();
            FinishTutorial();
        }

        private static void TakeTimeWarp()
        {
            Tap(ButtonOf(Side, "timeWarpButton"));
            var timeWarp = Field<DailyTimeWarpPopUp>(Side, "timeWarpPopUp");
            Assert.True(Shown(timeWarp));
            Watch(ButtonOf(timeWarp, "watchAdButton"));
        }

        /// <summary>
        /// One cafe with a manager gives the positive income that the time warp tests rely on.
        /// </summary>
        private static void HireCafeManager()
        {
            var cafe = Player.GetRoomPlayerData(RoomType.Cafe);
            cafe.roomsOwned = 1;
            cafe.autoBuy = true;
            Settle();
        }

        private static ProfitSinceAway WelcomeBack { get { return Field<ProfitSinceAway>(Player, "WelcomeBackPopUp"); } }

        private static string Text(object owner, string field)
        {
            return Field<TextMeshProUGUI>(owner, field).text;
        }

        [Fact]
        public void TheAdBoostFromTheSidePanelRunsThreeHoursAndStacks()
        {
            var popUp = OpenAdBoost();
            Assert.True(Shown(popUp));
            Assert.True(Field<GameObject>(popUp, "noBonusParent").activeSelf);

            // This uses Tap rather than Watch: the press first shows the interstitial loader, and
            // the boost only starts once the loader is gone, eight frames later.
            Tap(ButtonOf(popUp, "noBonusButton"));
            var loader = Field<InterstitialLoading>(VideoAdManager.Instance, "interstitialLoader");
            Assert.True(loader.gameObject.activeSelf);
            Assert.False(Player.AdBoost);
            Frames(8);
            Assert.False(loader.gameObject.activeSelf);
            // One video gives 3 hours, and the 2.99 lower bound leaves 36 seconds for time passing
            // during the test.
            Assert.InRange(BoostHoursLeft, 2.99, 3);
            Assert.Contains("GoogleAnalyticsManager.logEvent(RewardAdvert, Type: ProfitMulti, ", Log);
            Assert.True(Field<GameObject>(popUp, "extendBonusParent").activeSelf);

            Watch(ButtonOf(popUp, "extendBonusButton"));
            // Extending adds another 3 hours, for 6.
            Assert.InRange(BoostHoursLeft, 5.99, 6);
        }

        [Fact]
        public void EightBoostsADayMaxItOutUntilTheNextDay()
        {
            var popUp = OpenAdBoost();
            Watch(ButtonOf(popUp, "noBonusButton"));
            // The first video plus seven extensions make eight, and 8 × 3 = 24 hours, the day's
            // maximum.
            for (int i = 1; i < 8; i++)
                Watch(ButtonOf(popUp, "extendBonusButton"));

            Assert.InRange(BoostHoursLeft, 23.99, 24);
            Assert.True(Field<GameObject>(popUp, "maxedOutBonusParent").activeSelf);
            Assert.False(Field<GameObject>(popUp, "extendBonusParent").activeSelf);
            // Once maxed out, the side panel hides the boost button altogether.
            Assert.False(ButtonOf(Side, "adBoostButton").gameObject.activeSelf);

            // Moving the start of the boost day back past a full day lifts the limit.
            Save.adBoostDayBegin = DateTime.Now.AddDays(-1).AddMinutes(-1);
            Frames(2);
            Assert.True(ButtonOf(Side, "adBoostButton").gameObject.activeSelf);
            Assert.False(Player.AdBoostMaxedOut);
        }

        [Fact]
        public void TheDailyTimeWarpNeedsAManagerAndPaysThirtyMinutesOfProfit()
        {
            StartAfterTutorial();
            // Without a manager the time warp button stays hidden.
            Assert.False(ButtonOf(Side, "timeWarpButton").gameObject.activeSelf);
            HireCafeManager();
            Frames(1);
            double perSecond = CostGenerator.Instance.GetCashPerSecondTotal();
            Assert.True(perSecond > 0);
            double money = Player.Money;

            TakeTimeWarp();

            Assert.True(Shown(WelcomeBack));
            Assert.Equal("30m 00s", Text(WelcomeBack, "timeText"));
            // 30 minutes is 1800 seconds of the total income per second. The player's money may
            // also grow from the frames run meanwhile, which is why the last check uses >=.
            Assert.Equal(perSecond * 1800, Field<double>(WelcomeBack, "MoneyEarned"), 6);
            Assert.True(Player.Money >= money + perSecond * 1800);
        }

        [Fact]
        public void AfterTheThirtyMinuteWarpComesAnHourThenNoneUntilTheNextDay()
        {
            StartAfterTutorial();
            HireCafeManager();
            TakeTimeWarp();
            // After the 30-minute warp the button stays visible for the hour-long one.
            Assert.True(ButtonOf(Side, "timeWarpButton").gameObject.activeSelf);

            TakeTimeWarp();
            Assert.Equal("1h 00m", Text(WelcomeBack, "timeText"));
            Assert.False(ButtonOf(Side, "timeWarpButton").gameObject.activeSelf);

            // Only the 30-minute claim time moves back, yet both warps become available again.
            Save.timeRetrieved30MinTimeWarp = DateTime.Now.AddDays(-1).AddMinutes(-1);
            Frames(1);
            Assert.True(ButtonOf(Side, "timeWarpButton").gameObject.activeSelf);
            Assert.True(Player.CanGetDaily30MinTimeWarp && Player.CanGetDailyHourTimeWarp);
        }

        [Fact]
        public void TheFreeGemVideoGivesAGem()
        {
            StartAfterTutorial();
            Assert.Equal("FREE", Text(Side, "gemButtonText"));
            Tap(ButtonOf(Side, "gemButton"));
            var freeGem = Field<FreeGemPopUp>(Side, "freeGemPopUp");
            Assert.True(Shown(freeGem));

            Watch(ButtonOf(freeGem, "watchAdButton"));
            Assert.Equal(1, Player.Gems);
            Assert.True(Shown(Field<PopUp>(freeGem, "retrievedGemPopUp")));
            Assert.False(Shown(freeGem));
        }

        [Fact]
        public void OnceTheDaysGemIsTakenTheGemButtonOpensTheShopUntilTheNextDay()
        {
            StartAfterTutorial();
            // Marks the day's gem as taken without watching a video.
            Player.RetrievedDailyGem();
            Frames(1);
            Assert.Equal("SHOP", Text(Side, "gemButtonText"));
            Tap(ButtonOf(Side, "gemButton"));
            Assert.False(Shown(Field<PopUp>(Side, "freeGemPopUp")));
            Assert.True(Shown(Field<PopUp>(Side, "shopPopUp")));
            // Exactly one GemsTab object must exist once the shop is shown.
            Assert.True(UnityEngine.Object.FindObjectsOfType<GemsTab>().Length == 1);

            Save.timeRetrievedGem = DateTime.Now.AddDays(-1).AddMinutes(-1);
            Frames(1);
            Assert.Equal("FREE", Text(Side, "gemButtonText"));
        }

        [Fact]
        public void ThePrestigeBoostVideoClaimsTwentyPercentMorePrestige()
        {
            StartAfterTutorial();
            GiveMoney(1.5e22);
            // The prestige this round would give, read before the reset replaces the player.
            double gain = Player.PrestigeNextRound;
            var oldPlayer = Player;

            Tap(Named("PrestigeButton"));
            Tap(ButtonOf(UnityEngine.Object.FindObjectsOfType<PrestigePanel>()[0], "claimButton"));
            Tap(Named("Free"));
            var bonus = UnityEngine.Object.FindObjectsOfType<ExtraPrestigePopUp>()[0];
            Watch(ButtonOf(bonus, "watchAdButton"));
            Settle();

            // Claiming starts a new round with a new Player object and no money.
            Assert.NotSame(oldPlayer, Player);
            Assert.Equal(0, Player.Money);
            // The video adds 20 % of the gain, rounded down, and the total prestige lands within
            // one of 1.2 times the gain.
            Assert.Equal(Math.Floor(gain * 0.2), Player.ExtraPrestige);
            Assert.InRange(Player.Prestige, gain * 1.2, gain * 1.2 + 1);
        }

        [Fact]
        public void WithoutNetworkTheNoVideoPopUpsRetryPlaysTheAdOnceTheNetworkIsBack()
        {
            var popUp = OpenAdBoost();
            // With no network, watching shows the no-video pop-up and the boost stays off.
            Application.internetReachability = NetworkReachability.NotReachable;
            Watch(ButtonOf(popUp, "noBonusButton"));
            var noVideo = Field<NoVideoAdPopUp>(VideoAdManager.Instance, "failedToRecievePopUp");
            Assert.True(Shown(noVideo));
            Assert.False(Player.AdBoost);

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Retrying once the network is back plays the video and gives the usual 3 hours.
            Watch(ButtonOf(noVideo, "rewatchVideoButton"));
            Frames(3);
            Assert.InRange(BoostHoursLeft, 2.99, 3);
            Assert.False(Shown(noVideo));
        }
    }
}
