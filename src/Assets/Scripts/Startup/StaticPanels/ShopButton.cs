/*
 * Shows one in-app purchase, identified by key, as a shop button. On every GUI call it reads the
 * purchase from IAPContainer and fills in its price and display name. A non-consumable that is
 * already owned is disabled and labelled "BOUGHT". A click asks IAPContainer to purchase the key,
 * and the container image darkens while the button is held.
 */
using static PluginInterface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
    [SerializeField] private IAPKey key;
    public IAPKey IAPKEY { get { return key; } }
    [SerializeField] private PressedDownButton button;
    [SerializeField] private TextMeshProUGUI priceText;
    [SerializeField] private TextMeshProUGUI displayNameText;


    private Color originalColor;
    private Image buttonContainer;

    private Color pressedColor = new Color(0.72156862745098039215686274509804f, 0.72156862745098039215686274509804f, 0.72156862745098039215686274509804f);
    private Color unpressedColor = new Color(1f, 1f, 1f);

    void Awake()
    {
        buttonContainer = GetComponent<Image>();
        originalColor = buttonContainer.color;

        // The lambda reads the key field when clicked, so the request uses whatever key is set at
        // that moment.
        button.onClick.AddListener(() => IAPContainer.Instance.RequestPurchase(key));

        UpdatePricing();
    }

    private void OnGUI()
    {
        UpdatePricing();
    }

    private void UpdatePricing()
    {
        var IAP = IAPContainer.Instance.GetIAP(key);

        // Only non-consumables can be owned for good; a consumable always shows its price and
        // keeps the button's current interactable state.
        if (!IAP.consumable)
        {
            button.interactable = !IAPContainer.Instance.IsPurchased(key);
            priceText.text = button.interactable ? IAP.price : "BOUGHT";
        }
        else
        {
            priceText.text = IAP.price;
        }

        // The display name label is optional; buttons without one only show the price.
        if(displayNameText != null)
            displayNameText.text = IAP.displayName;

        if (button.Pressed)
        {
            // Component-wise multiply: the pressed tint darkens the original colour and the white
            // tint restores it.
            buttonContainer.color = originalColor * pressedColor;
        }
        else
        {
            buttonContainer.color = originalColor * unpressedColor;
        }
    }
}
