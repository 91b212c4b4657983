/*
 * Checks the house-ad interstitial that every tenth in-game pop-up brings up. Tests start a
 * HouseAdServer, wait for the plug-in to hold the ad, then open pop-ups by tapping buttons in
 * turn. The loader's private fields, read through Field, show whether the ad panel and its served
 * image are up.
 */
using System.IO;
using PopUps;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class InterstitialTests : GameTest
    {
        /// <summary>
        /// Persists across calls, so OpenPopUps(9) followed by OpenPopUps(1) continues the same
        /// alternating sequence.
        /// </summary>
        private int opened;

        private static InterstitialLoading Loader { get { return Field<InterstitialLoading>(PopUpManager.Instance, "interstitialLoading"); } }

        private static GameObject HouseAdPanel { get { return Field<GameObject>(Loader, "houseAdPanel"); } }

        // in-game pop-ups, from the screen's buttons: the settings and the unlocks in turn (each closes the other)
        private void OpenPopUps(int count)
        {
            // Even counts tap settings and odd counts tap unlocks, so consecutive taps always open
            // a different pop-up.
            for (int i = 0; i < count; i++)
                Tap(Named(opened++ % 2 == 0 ? "SettingsButton" : "UnlocksButton"));
        }

        private static void AssertTheHouseAdShows()
        {
            Assert.True(Loader.gameObject.activeSelf);
            // The loader opens at once, but the ad panel needs a few frames to appear.
            Frames(6);
            Assert.True(HouseAdPanel.activeSelf);
            // The texture's width equals the served PNG's width, so the image shown is the one
            // fetched from the server.
            Assert.Equal(HouseAdServer.ImageWidth, ((Texture2D)Field<RawImage>(Loader, "houseAdImage").texture).width);
        }

        [Fact]
        public void EveryTenthInGamePopUpShowsTheServersHouseAd()
        {
            using (var server = new HouseAdServer())
            {
                StartGame();
                FinishTutorial();
                HouseAdServer.WaitForAds();
                // The ad list is fetched first, and its image second.
                Assert.Equal(new[] { "/houseads.json/true", "/ad.png" }, server.Requests);

                OpenPopUps(9);
                Assert.False(Loader.gameObject.activeSelf);
                OpenPopUps(1);
                // Right after the tenth pop-up, the loader is active while its ad panel is still
                // hidden.
                Assert.False(HouseAdPanel.activeSelf);
                AssertTheHouseAdShows();

                Tap(ButtonOf(Loader, "houseAdButton"));
                Assert.Contains("Application.OpenURL: " + HouseAdServer.AdUrl, Log);
                Tap(ButtonOf(Loader, "closeButton"));
                Assert.False(Loader.gameObject.activeSelf);
            }
        }

        [Fact]
        public void PopUpsCountFromTheBuyMultipleShopsPhaseAndNoneShowsOnceRemoveAdsIsOwned()
        {
            using (new HouseAdServer())
            {
                StartGame();
                HouseAdServer.WaitForAds();
                // These ten pop-ups are opened before the BuyMultipleShops phase and do not bring
                // up the ad.
                OpenPopUps(10);
                Assert.False(Loader.gameObject.activeSelf);

                Player.ChangeTutorialPhase(TutorialPhase.BuyMultipleShops);
                OpenPopUps(9);
                Assert.False(Loader.gameObject.activeSelf);
                OpenPopUps(1);
                Assert.True(Loader.gameObject.activeSelf);
                Tap(ButtonOf(Loader, "closeButton"));

                // Once RemoveAds is bought, ten more pop-ups still show no interstitial.
                BuyPaid(IAPKey.RemoveAds);
                Assert.True(IAPContainer.Instance.IsPurchased(IAPKey.RemoveAds));
                OpenPopUps(10);
                Assert.False(Loader.gameObject.activeSelf);
            }
        }

        [Fact]
        public void WithoutHouseAdsNoInterstitialShows()
        {
            StartGame();
            FinishTutorial();
            // With no server running there is nothing to fetch, however many frames pass.
            Frames(30);
            OpenPopUps(10);
            Assert.False(Loader.gameObject.activeSelf);
        }

        [Fact]
        public void HouseAdsAreCachedWithTheirImageAndLoadFromTheCacheWithTheServerDown()
        {
            using (new HouseAdServer())
            {
                StartGame();
                FinishTutorial();
                HouseAdServer.WaitForAds();
            }
            // The server is disposed by this point, so the ad that shows after Restart can only
            // come from these cached files.
            string cache = Path.Combine(DataPath, "HouseAds");
            Assert.True(File.Exists(Path.Combine(cache, "advertCache.json")));
            Assert.True(File.Exists(Path.Combine(cache, "interstitial7.png")));

            Restart();
            Assert.True(PluginInterface.HouseAdInstance.HouseAdsLoaded);
            OpenPopUps(10);
            AssertTheHouseAdShows();
        }
    }
}
