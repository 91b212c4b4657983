/*
 * Drives a gem-priced shop button that applies a time warp or claims prestige. The button shows
 * the cash the warp would earn and darkens while held. Awake caches the container image and its
 * colour, hooks OnClick to the button and draws once; after that OnGUI redraws. A click hands the
 * gem cost and a callback to PlayerData.SpendGems. Only if the callback's action reports success
 * does it call SpendGems(cost) and spawn a sprite exploder.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsumablesButton : MonoBehaviour
{
    [Header("SpriteExploder")]
    [SerializeField] GameObject spriteExploderPrefab;

    [SerializeField] protected int cost;
    [SerializeField] protected int minutes;
    public enum ConsumableType
    {
        TimeWarp,
        ClaimPrestige
    }

    public ConsumableType consumableType;

    [SerializeField] protected MoneyText moneyText;

    /// <summary>
    /// Cached inputs and result of the warp value calculation, so the value is only recomputed when
    /// the cash rate or the minutes change.
    /// </summary>
    protected double cashPerSecond = 0.0;
    protected double moneyTextValue = 0.0;

    [SerializeField] protected PressedDownButton button;

    protected Image containerImage;

    protected Color originalColor;

    /// <summary>
    /// Multiplied component-wise with originalColor, so the pressed tint darkens the image's own
    /// colour and the white unpressed tint leaves it unchanged.
    /// </summary>
    protected Color pressedColor = new Color(0.72156862745098039215686274509804f, 0.72156862745098039215686274509804f, 0.72156862745098039215686274509804f);
    protected Color unpressedColor = new Color(1f, 1f, 1f);

    protected int lastMinutes;

    protected virtual void OnGUI()
    {
        RefreshUI();
    }

    bool lastPressed;

    protected virtual void RefreshUI()
    {
        if (consumableType == ConsumableType.TimeWarp)
        {
            if (minutes > 0)
            {
                // Recompute only on change: at 2 cash per second and 30 minutes the shown value is
                // 2 * 60 * 30 = 3600, passed through FixMassiveDouble first.
                if (cashPerSecond != CostGenerator.Instance.GetCashPerSecondTotal() || lastMinutes != minutes)
                {
                    cashPerSecond = CostGenerator.Instance.GetCashPerSecondTotal(); 
                    lastMinutes = minutes;
                    moneyTextValue = IcyUtils.Utilities.FixMassiveDouble(cashPerSecond * 60 * minutes);
                    moneyText.UpdateValue(moneyTextValue);
                }
            }
        }
        
        // The tint is rewritten only when Pressed flips. lastPressed starts false, so an unpressed
        // button keeps the colour it was given in Awake.
        if (button.Pressed != lastPressed)
        {
            lastPressed = button.Pressed;
            containerImage.color = lastPressed ? pressedColor * originalColor : unpressedColor * originalColor;
        }
    }

    void SpawnSpriteExploder()
    {
        // Created under the button so it starts at the button's position. SetParent keeps that
        // world position while moving it under this object's grandparent, outside the button's
        // hierarchy.
        GameObject spriteExploder = Instantiate(spriteExploderPrefab, button.transform);
        spriteExploder.transform.SetParent(transform.parent.parent);
    }

    protected virtual void Awake()
    {
        // The image and its colour must be captured before the RefreshUI call below, because
        // RefreshUI tints containerImage using originalColor.
        containerImage = GetComponent<Image>();
        originalColor = containerImage.color;

        button.onClick.AddListener(OnClick);

        RefreshUI();
    }

    public virtual void OnClick()
    {
        switch (consumableType)
        {
            case ConsumableType.ClaimPrestige:
                // The consumable's action runs inside the callback. The second SpendGems(cost)
                // call and the effect happen only when that action returns true.
                PlayerData.Instance.SpendGems(() =>
                {
                    if (PlayerData.Instance.ClaimPrestigeWithGems())
                    {
                        PlayerData.Instance.SpendGems(cost);
                        SpawnSpriteExploder();
                    }
                }, cost);
                break;

            case ConsumableType.TimeWarp:
                PlayerData.Instance.SpendGems(() =>
                {
                    if (PlayerData.Instance.TimeBoost(minutes))
                    {
                        PlayerData.Instance.SpendGems(cost);
                        SpawnSpriteExploder();
                    }
                }, cost);
                break;
        }

    }
}
