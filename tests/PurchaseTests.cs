/*
 * Tests in-app purchases against the OpenIAB stub. A tap without approval grants nothing.
 * ApproveNextPurchase is called before each paid tap. The test then checks gems, multipliers,
 * costs, button state and the restore path after the local record is erased.
 */
using OnePF;
using UnityEngine;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class PurchaseTests : GameTest
    {
        private void StartShopping()
        {
            StartGame();
            FinishTutorial();
            OpenShop();
        }

        private static ShopButton Shop(IAPKey key)
        {
            // The shop button is found by the GameObject named after the key.
            return Named(key.ToString()).GetComponent<ShopButton>();
        }

        private static void TapBuy(IAPKey key)
        {
            Tap(Field<PressedDownButton>(Shop(key), "button"));
        }

        [Fact]
        public void AnUnpaidPurchaseGrantsNothingAndAConfirmedOneTakesEffect()
        {
            StartShopping();
            Assert.Equal("PRICE", Field<TMPro.TextMeshProUGUI>(Shop(IAPKey.Gems60), "priceText").text);

            TapBuy(IAPKey.Gems60);
            TapBuy(IAPKey.GreedIsGood);
            Assert.Equal(0, Player.Gems);
            Assert.False(IAPContainer.Instance.IsPurchased(IAPKey.GreedIsGood));
            // Unapproved purchases are logged as unpaid.
            Assert.Contains("unpaid", Log);

            Purchase bought = null;
            // Captures the purchase so it can be consumed below.
            OpenIABEventManager.purchaseSucceededEvent += p => bought = p;
            OpenIAB.ApproveNextPurchase();
            TapBuy(IAPKey.Gems60);
            Assert.Equal(60, Player.Gems);
            Assert.Contains("Purchased IAP", Log);
            // consumed once: the store no longer owns it, so it grants nothing again
            OpenIAB.consumeProduct(bought);
            Assert.Equal(60, Player.Gems);

            Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned = 1;
            Frames(2);
            double returns = CostGenerator.Instance.GetReturns(RoomType.Cafe);
            double upgradeCost = Player.Upgrades[0].Upgrade_Cost;
            OpenIAB.ApproveNextPurchase();
            TapBuy(IAPKey.GreedIsGood);
            OpenIAB.ApproveNextPurchase();
            TapBuy(IAPKey.MakeItRain);
            Frames(2);

            // GreedIsGood and MakeItRain together multiply the cafe's returns by 7 × 1.5 = 10.5.
            Assert.Equal(returns * 7 * 1.5, CostGenerator.Instance.GetReturns(RoomType.Cafe), 6);
            Assert.Equal(upgradeCost / 2, Player.Upgrades[0].Upgrade_Cost);
            Assert.Equal(0.5 * 1e8, new Marketing(0).Cost);
            Assert.Equal("BOUGHT", Field<TMPro.TextMeshProUGUI>(Shop(IAPKey.MakeItRain), "priceText").text);
            // A bought one-off item shows BOUGHT, and its button is disabled.
            Assert.False(Field<PressedDownButton>(Shop(IAPKey.MakeItRain), "button").interactable);

            // the store restores what it sold when the phone's record of it is gone
            OpenIAB.ApproveNextPurchase();
            IAPContainer.Instance.RequestPurchase(IAPKey.RemoveAds);
            // Deletes the local record of RemoveAds, so the item looks unbought even though the
            // store still holds it.
            PlayerPrefs.SetInt("AVPurchase" + IAPContainer.Instance.GetIAP(IAPKey.RemoveAds).androidSKU, 0);
            Assert.False(IAPContainer.Instance.IsPurchased(IAPKey.RemoveAds));
            Tap(Named("SettingsButton"));
            Tap(ButtonOf(Object.FindObjectsOfType<SettingsPanel>()[0], "restoreButton"));
            Assert.True(IAPContainer.Instance.IsPurchased(IAPKey.RemoveAds));
            // Restoring brings back RemoveAds but not the consumed gem pack, so gems stay at 60.
            Assert.Equal(60, Player.Gems);
        }
    }
}
