/*
 * Drives the game through its shop boosts tab to check what gems buy. Each test grants a set
 * number of gems, taps a boost and, where a confirmation opens, taps its gem button. The test then
 * reads the player's gems, upgrade costs, money and pop-ups.
 */
using PopUps;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class GemsTests : GameTest
    {
        /// <summary>
        /// Shared setup: the gem count passed in decides which boosts the test can afford once the
        /// boosts tab is open.
        /// </summary>
        private void OpenBoosts(int gems)
        {
            StartGame();
            FinishTutorial();
            Player.GetGems(gems);
            OpenShop();
            Tap(Named("BoostsTabTab"));
        }

        /// <summary>
        /// Reads the player's private confirmation pop-up on each access, so tests can check that
        /// it is shown and tap its yes button.
        /// </summary>
        private static SpendGemsPopUp Confirm { get { return Field<SpendGemsPopUp>(Player, "spendGemsPopUp"); } }

        [Fact]
        public void GemsBuyAPermanentShopUpgradeAfterAConfirmation()
        {
            OpenBoosts(100);
            var megaCheap = Named("MegaCheap").GetComponent<ShopUpgradeButton>();
            // The cost is captured before buying, so the later assertion can compare it with the
            // cost after the upgrade is applied.
            double upgradeCost = Player.Upgrades[0].Upgrade_Cost;

            Tap(Field<PressedDownButton>(megaCheap, "upgradeButton"));
            Assert.True(Shown(Confirm));
            // Opening the confirmation alone buys nothing; ownership only changes after the yes
            // button is tapped.
            Assert.False(Player.OwnsShopUpgrade(ShopUpgrade.MegaCheap));
            Tap(Field<Button>(Confirm, "yesGemButton"));

            Assert.True(Player.OwnsShopUpgrade(ShopUpgrade.MegaCheap));
            Assert.Equal(0, Player.Gems);
            // MegaCheap divides the first upgrade's cost by 100: a cost of 500 would become 5.
            Assert.Equal(upgradeCost / 100, Player.Upgrades[0].Upgrade_Cost);
            Assert.Equal("BOUGHT", Field<TMPro.TextMeshProUGUI>(megaCheap, "costText").text);
        }

        [Fact]
        public void GemsBuyATimeWarpOfTheShopsProfit()
        {
            OpenBoosts(20);
            var cafe = Player.GetRoomPlayerData(RoomType.Cafe);
            cafe.roomsOwned = 1;
            cafe.autoBuy = true;
            Frames(2);
            // Money is read after the shops are stopped, so the rise that the assertion expects is
            // the warp's alone.
            StopShops();
            double money = Player.Money;

            Tap(Field<PressedDownButton>(Named("TimeWarp1Day").GetComponent<ConsumablesButton>(), "button"));
            Tap(Field<Button>(Confirm, "yesGemButton"));

            // a day of a cafe paying 60 every 3 s
            Assert.Equal(money + 20 * 60 * 60 * 24, Player.Money, 0);
            Assert.Equal(0, Player.Gems);
            // Besides paying out, the warp opens the welcome-back profit pop-up.
            Assert.True(Shown(Field<ProfitSinceAway>(Player, "WelcomeBackPopUp")));
        }

        [Fact]
        public void TooFewGemsOfferTheSmallestPackThatCoversThem()
        {
            // 99 gems is short of the Geek upgrade's price, so the not-enough-gems pop-up opens
            // instead of the confirmation.
            OpenBoosts(99);
            Tap(Field<PressedDownButton>(Named("Geek").GetComponent<ShopUpgradeButton>(), "upgradeButton"));

            var notEnough = Field<NotEnoughGemsPopUp>(Player, "notEnoughGemsPopUp");
            Assert.True(Shown(notEnough));
            Assert.False(Shown(Confirm));
            Assert.EndsWith(">150?", Field<TMPro.TextMeshProUGUI>(notEnough, "amountText").text);
            // The pack is the smallest that covers the shortfall: 101 gives the 150 pack, 10 gives
            // the 10 pack, and 5000 gives the 1000 pack.
            Assert.Equal(IAPKey.Gems150, IcyUtils.Utilities.iapCurrencyNeeded(101));
            Assert.Equal(IAPKey.Gems10, IcyUtils.Utilities.iapCurrencyNeeded(10));
            Assert.Equal(IAPKey.Gems1000, IcyUtils.Utilities.iapCurrencyNeeded(5000));
        }
    }
}
