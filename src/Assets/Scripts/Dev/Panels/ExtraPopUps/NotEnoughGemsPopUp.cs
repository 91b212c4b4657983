/*
 * Fills a gem-purchase prompt from the IAP entry for a given key, and wires its button to request
 * that purchase and close the popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PopUps
{
    public class NotEnoughGemsPopUp : PopUp
    {
        [Header("Not Enough Gems Data")]
        [SerializeField] Button PurchaseButton;
        [SerializeField] TextMeshProUGUI priceText;
        [SerializeField] TextMeshProUGUI amountText;

        public void SetIAPToPurchase(IAPKey key)
        {
            PluginInterface.AVIAP iap = IAPContainer.Instance.GetIAP(key);
            priceText.text = iap.price;
            amountText.text = "BUY <sprite=\"icon_sprites_atlas\" name=\"Gem\">" + iap.amount + "?";

            // Clearing first leaves only the latest key's purchase on the button; otherwise
            // repeated calls would stack purchases.
            PurchaseButton.onClick.RemoveAllListeners();
            PurchaseButton.onClick.AddListener(() =>
            {
                IAPContainer.Instance.RequestPurchase(key);
                SetActive(false);
            });
        }
    }
}
