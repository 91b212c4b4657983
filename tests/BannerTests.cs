/*
 * Drives the banner ad and the consent flow through GameTest and checks the plug-in calls by
 * finding their lines in the captured console Log. Each check notes Log.Length before an action
 * and searches only Log.Substring(start), so calls made earlier don't count. Consent arrives
 * through GiveConsent, and the tests then follow the banner's show and hide calls and how far the
 * BottomBar is raised to make room.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class BannerTests : GameTest
    {
        /// <summary>
        /// Prefix of each ad plug-in call in the log; a test appends the method and its arguments,
        /// as in AdMob + "showBanner()".
        /// </summary>
        private const string AdMob = "AndroidJavaObject com.torriro.unityplugins.admob.AdMobManager.";
        private const string ConsentForm = "AndroidJavaObject com.torriro.unityplugins.consent.ConsentManager.updateConsent()";

        // the consent plug-in's answer once the player has said yes
        private static void GiveConsent()
        {
            Host.UnitySendMessage("AVConsent", "SetConsent", "1");
        }

        /// <summary>
        /// The BottomBar's anchored y is 0 at rest and is raised while a banner shows; First throws
        /// if no active object is named BottomBar.
        /// </summary>
        private static float BottomBarRaise
        {
            get { return ((RectTransform)Object.FindObjectsOfType<GameObject>().First(g => g.name == "BottomBar").transform).anchoredPosition.y; }
        }

        private void StartWithHouseAds()
        {
            // The ad server lives through the start, the tutorial's end and the wait for ads, and
            // is disposed only after WaitForAds returns.
            using (new HouseAdServer())
            {
                StartGame();
                FinishTutorial();
                HouseAdServer.WaitForAds();
            }
        }

        [Fact]
        public void WithoutConsentTheFormIsAskedForAndTheAnswerIsKeptAndTheAdsAreSetUpAgain()
        {
            StartGame();
            Assert.Contains(ConsentForm, Log);

            int start = Log.Length;
            GiveConsent();
            string after = Log.Substring(start);
            // The answer is kept as 1 under AVPrivacyConsent, and the ads are set up again with
            // consent on, the banner key and a smart banner, and the ProfitMulti zone.
            Assert.Equal(1, PlayerPrefs.GetInt("AVPrivacyConsent"));
            Assert.Contains(AdMob + "setConsent(True)", after);
            Assert.Contains(AdMob + "setBannerKeyAndInitialize(placeholder-admob-banner-key, SMART_BANNER)", after);
            Assert.Contains("configuring zone: ProfitMulti", after);

            // The second start comes from the save; if the answer was kept, the form must not be
            // asked for in its first 60 frames.
            StopGame();
            start = Log.Length;
            StartGame();
            Frames(60);
            Assert.DoesNotContain(ConsentForm, Log.Substring(start));
        }

        [Fact]
        public void WithConsentAndHouseAdsTheBannerShowsAndHidesUnderTheShopAndTheBottomBarMakesRoom()
        {
            StartWithHouseAds();
            Assert.DoesNotContain(AdMob + "showBanner()", Log);
            Assert.Equal(0, BottomBarRaise);

            GiveConsent();
            Frames(2);
            Assert.Contains(AdMob + "showBanner()", Log);
            // a 150 px banner on a 1920 px screen, on the 1920 px reference canvas, and a quarter more
            Assert.Equal(150 * 1.25f, BottomBarRaise, 3);

            int start = Log.Length;
            // Opening the shop hides the banner and must not show it again while the shop is open.
            Tap(Named("ShopButton"));
            Assert.Contains(AdMob + "hideBanner()", Log.Substring(start));
            Assert.DoesNotContain(AdMob + "showBanner()", Log.Substring(start));

            // Escape closes the shop; within six frames the banner is shown again.
            Input.PressKey(KeyCode.Escape);
            Frames(6);
            Assert.Contains(AdMob + "showBanner()", Log.Substring(start));
        }

        [Fact]
        public void OwningRemoveAdsTakesTheBannerAwayAndTheBottomBarBack()
        {
            StartWithHouseAds();
            GiveConsent();
            Frames(2);
            Assert.NotEqual(0, BottomBarRaise);

            // Once RemoveAds is owned, closing the shop must hide the banner rather than show it,
            // and put the BottomBar back at 0.
            BuyPaid(IAPKey.RemoveAds);
            Input.PressKey(KeyCode.Escape);
            int start = Log.Length;
            Frames(6);
            Assert.Contains(AdMob + "hideBanner()", Log.Substring(start));
            Assert.DoesNotContain(AdMob + "showBanner()", Log.Substring(start));
            Assert.Equal(0, BottomBarRaise);
        }
    }
}
