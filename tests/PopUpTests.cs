/*
 * Tests the pop-up machinery: the scale transitions on open and close, how one in-game pop-up
 * replaces another, Escape handling, tab switching, singleton managers that destroy duplicates,
 * the pulse effect and the rate-me prompt. Pop-ups are found through scene searches or private
 * manager fields, then driven by taps, the Escape key and frames. Restart is used where the
 * behaviour only happens on a new start.
 */
using System.Linq;
using PopUps;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class PopUpTests : GameTest
    {
        private static PopUp OpenShopPopUp()
        {
            OpenShop();
            // Single throws unless exactly one GemsTab exists. The PopUp component sits on the
            // tab's parent.
            return Object.FindObjectsOfType<GemsTab>().Single().transform.parent.GetComponent<PopUp>();
        }

        private static PopUp QuitPrompt { get { return Field<PopUp>(PopUpManager.Instance, "QuitGamePrompt"); } }

        private static PopUp RateMe { get { return Field<PopUp>(PopUpManager.Instance, "enjoyingGamePopUp"); } }

        private static float Scale(PopUp popUp)
        {
            // The main panel's x scale follows the transition, running toward 1 while opening and
            // down while closing.
            return Field<RectTransform>(popUp, "panelMain").localScale.x;
        }

        private static void Escape()
        {
            Input.PressKey(KeyCode.Escape);
            // Ten frames let the transition that Escape starts finish.
            Frames(10);
        }

        [Fact]
        public void APopUpOpensAndClosesWithItsTransitionAndAnotherInGamePopUpTakesItsPlace()
        {
            StartGame();
            FinishTutorial();
            Tap(Named("SettingsButton"));
            var settings = Object.FindObjectsOfType<SettingsPanel>().Single().transform.parent.GetComponent<PopUp>();
            // Straight after the tap the panel is mid-opening; five frames later it is at full
            // scale.
            Assert.InRange(Scale(settings), 0.001f, 0.5f);
            Frames(5);
            Assert.Equal(1, Scale(settings));
            Assert.True(PopUpManager.Instance.IsPopUpPresent);

            var shop = OpenShopPopUp();
            Assert.True(Shown(shop));
            // Opening the shop hides the settings pop-up.
            Assert.False(Shown(settings));

            Tap(ButtonOf(shop, "darkBackground"));
            Assert.True(Shown(shop));
            // Tapping the dark background starts the close, but the shop stays shown while it
            // shrinks.
            Assert.InRange(Scale(shop), 0.5f, 0.999f);
            Frames(5);
            Assert.False(Shown(shop));
            Assert.False(PopUpManager.Instance.IsPopUpPresent);
        }

        [Fact]
        public void EscapeClosesTheOverlayThenTheInGamePopUpThenAsksToQuit()
        {
            StartGame();
            FinishTutorial();
            var shop = OpenShopPopUp();
            Tap(Field<MultiPanelPopUp[]>(shop.GetComponent<MultiPanelPopUpManager>(), "panels")[1]);
            // With no gems, the first upgrade opens the not-enough-gems overlay on top of the
            // shop.
            Tap(Field<PressedDownButton>(Object.FindObjectsOfType<ShopUpgradeButton>()[0], "upgradeButton"));
            Frames(5);
            var notEnoughGems = Field<NotEnoughGemsPopUp>(Player, "notEnoughGemsPopUp");
            Assert.True(Shown(notEnoughGems));

            Escape();
            Assert.False(Shown(notEnoughGems));
            Assert.True(Shown(shop));
            Escape();
            Assert.False(Shown(shop));
            // Closing the last pop-up does not open the quit prompt; only a further Escape does.
            Assert.False(Shown(QuitPrompt));
            Escape();
            Assert.True(Shown(QuitPrompt));
            Escape();
            Assert.False(Shown(QuitPrompt));

            // Opens the prompt again, so that its Yes button can be tapped.
            Escape();
            Tap(QuitPrompt.GetComponentsInChildren<Button>().Single(b => b.name == "Yes"));
            Assert.Contains("Application.Quit", Log);
        }

        [Fact]
        public void ADuplicateManagerDestroysItselfAndLeavesTheLiveOne()
        {
            StartGame();
            // Reads every manager's Instance again each time it is called, so the two snapshots
            // can be compared element by element.
            System.Func<Object[]> instances = () => new Object[] { PopUpManager.Instance, TopBar.Instance, SoundController.Instance, MascotSprites.Instance, PlayerData.Instance, CostGenerator.Instance, RandomEvents.RandomEventManager.Instance, VideoAdManager.Instance };
            var live = instances();
            new GameObject().AddComponent<MascotSprites>();
            new GameObject().AddComponent<PopUpManager>();
            new GameObject().AddComponent<TopBar>();
            new GameObject().AddComponent<SoundController>();
            new GameObject().AddComponent<PlayerData>();
            new GameObject().AddComponent<CostGenerator>();
            new GameObject().AddComponent<RandomEvents.RandomEventManager>();
            new GameObject().AddComponent<VideoAdManager>();
            // Two frames give each duplicate time to destroy itself.
            Frames(2);
            Assert.Equal(live, instances());
        }

        [Fact]
        public void APulseStartsAgainWhenItsObjectIsShownAgain()
        {
            StartGame();
            var pulse = Object.FindObjectsOfType<PulseColour>().Single();
            pulse.gameObject.SetActive(false);
            Frames(1);
            pulse.gameObject.SetActive(true);
            Frames(2);
            float alpha = Field<MaskableGraphic>(pulse, "graphic").color.a;
            Frames(2);
            // A changed alpha after two more frames shows the pulse is animating again after being
            // reactivated.
            Assert.NotEqual(alpha, Field<MaskableGraphic>(pulse, "graphic").color.a);
        }

        [Fact]
        public void TheTabsSwitchPanelsAndThePopUpOpensOnItsFirstTabAgain()
        {
            StartGame();
            FinishTutorial();
            var shop = OpenShopPopUp();
            var tabs = Field<MultiPanelPopUp[]>(shop.GetComponent<MultiPanelPopUpManager>(), "panels");
            Assert.True(tabs[0].PanelIsActive);
            Assert.False(tabs[1].PanelIsActive);

            Tap(tabs[1]);
            Assert.False(tabs[0].PanelIsActive);
            Assert.True(tabs[1].PanelIsActive);
            Assert.True(tabs[0].interactable);
            // The active tab is not interactable, and the other tab is.
            Assert.False(tabs[1].interactable);

            Escape();
            Tap(Named("ShopButton"));
            // Reopening the shop selects the first tab again.
            Assert.True(tabs[0].PanelIsActive);
            Assert.False(tabs[1].PanelIsActive);
        }

        [Fact]
        public void TheRateMePromptShowsOnEachStartOnceThereIsPrestigeAfterTheTutorialUntilRated()
        {
            StartGame();
            FinishTutorial();
            // This much all-time money gives more than one prestige point.
            Save.AllTimeMoney = 1e10;
            Assert.True(Player.Prestige > 1);
            // The prompt does not show in the same session; it only appears after a Restart.
            Assert.False(Shown(RateMe));
            Restart();
            Assert.True(Shown(RateMe));

            // closed without rating, it asks again; rated, the store is opened and it asks no more
            RateMe.SetActive(false);
            Restart();
            Assert.True(Shown(RateMe));
            Tap(Child(RateMe, "Rate"));
            Frames(5);
            Assert.False(Shown(RateMe));
            Assert.Contains("AndroidJavaObject com.torriro.unityplugins.notifications.NotificationManager.openStoreToRate()", Log);
            Restart();
            Assert.False(Shown(RateMe));
        }

        [Fact]
        public void TheRateMePromptWaitsForTheTutorialAndPrestigeAndIsNotShownOnceAsked()
        {
            StartGame();
            var cases = new[]
            {
                new { phase = TutorialPhase.UpgradeCashMultiplierUsingGem, money = 1e10, asked = false },
                new { phase = TutorialPhase.Finished, money = 0d, asked = false },
                new { phase = TutorialPhase.Finished, money = 1e10, asked = true },
            };
            foreach (var c in cases)
            {
                Player.ChangeTutorialPhase(c.phase);
                Save.AllTimeMoney = c.money;
                Player.AskedToRate = c.asked;
                Restart();
                // Each case misses one condition: the tutorial is unfinished, there is no
                // prestige, or the player was already asked. The case text is the failure message.
                Assert.False(Shown(RateMe), c.ToString());
            }
        }
    }
}
