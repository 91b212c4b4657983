using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class GameServicesTests : GameTest
    {
        private const string SignIn = "AndroidJavaObject com.torriro.unityplugins.googlegameservices.AVGoogleGameService.signIn()";
        private const string Analytics = "AndroidJavaObject com.torriro.unityplugins.googleanalytics.GoogleAnalyticsManager.logEvent(";

        [Fact]
        public void LeaderboardsLoadFromKeysAndSignInGoesToThePlugIn()
        {
            StartGame();
            var leaderboards = PluginInterface.GameServicesInstance.leaderBoardList;
            Assert.Equal(new[] { "Highest Money", "Total Prestige" }, leaderboards.Select(l => l.Name));
            Assert.Equal("placeholder-leaderboard-total-prestige-android", leaderboards[1].AndroidID);
            Assert.Contains(SignIn, Log);
        }

        [Fact]
        public void WithoutNetworkSignInIsNotTried()
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            StartGame();
            Assert.DoesNotContain(SignIn, Log);
        }

        [Fact]
        public void AnalyticsEventsAreSentForTutorialRewardsPurchasesAndPrestige()
        {
            StartGame();
            Frames(11);
            Tap(Field<Button>(Object.FindObjectsOfType<Tutorial>()[0], "OnClickButton"));
            Assert.Contains(Analytics + "Tutorial, Changed to Phase: ProfitExplanationCheck, ", Log);
            FinishTutorial();

            var side = Object.FindObjectsOfType<SidePanelGrid>()[0];
            Tap(ButtonOf(side, "adBoostButton"));
            Watch(ButtonOf(Field<DoubleProfitPopUp>(side, "WatchVideoPopUp"), "noBonusButton"));
            Assert.Contains(Analytics + "RewardAdvert, Type: ProfitMulti, ", Log);

            BuyPaid(IAPKey.Gems10);
            Assert.Contains(Analytics + "Purchased IAP, IAP Bought - gems_10, ", Log);

            GiveMoney(1e22);
            Tap(Named("PrestigeButton"));
            Tap(ButtonOf(Object.FindObjectsOfType<PrestigePanel>()[0], "claimButton"));
            Tap(Named("Free"));
            Tap(ButtonOf(Object.FindObjectsOfType<ExtraPrestigePopUp>()[0], "prestigeButton"));
            Settle();
            Assert.Contains(Analytics + "Prestige, " + string.Format("{0:N}", Player.Prestige) + ", ", Log);
        }
    }
}
