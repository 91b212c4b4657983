/*
 * Turns the consumable button into a daily free time warp. RefreshUI picks the 30-minute warp when
 * both are available, otherwise the hour, and shows its sprite and cash value. When neither is
 * available it disables the button and shows a countdown until the next warp. A click spends no
 * gems and only opens the daily time-warp pop-up. The base Awake wires the overridden OnClick and
 * RefreshUI, so this class only swaps the behaviour.
 */
using IcyUtils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FreeTimeWarpButton : ConsumablesButton
{
    [Header("Free Time Warp Data")]
    [SerializeField] private TextMeshProUGUI disabledText;
    [SerializeField] PopUps.DailyTimeWarpPopUp timeWarpPopUp;
    [SerializeField] Image img;
    [SerializeField] Sprite sprite30Mins;
    [SerializeField] Sprite sprite1Hour;


    protected override void RefreshUI()
    {
        if (PlayerData.Instance.CanGetDaily30MinTimeWarp || PlayerData.Instance.CanGetDailyHourTimeWarp)
        {
            // The 30-minute warp takes precedence: when both flags are true the sprite and minutes
            // are set for 30.
            img.sprite = PlayerData.Instance.CanGetDaily30MinTimeWarp ? sprite30Mins : sprite1Hour;
            minutes = PlayerData.Instance.CanGetDaily30MinTimeWarp ? 30 : 60;
            button.interactable = true;
            disabledText.text = string.Empty;

            if (minutes > 0)
            {
                // The value is recomputed only when the cash rate or minutes change, but it is
                // pushed to moneyText on every call, unlike the base class.
                if (cashPerSecond != CostGenerator.Instance.GetCashPerSecondTotal() || lastMinutes != minutes)
                {
                    cashPerSecond = CostGenerator.Instance.GetCashPerSecondTotal();
                    lastMinutes = minutes;
                    moneyTextValue = IcyUtils.Utilities.FixMassiveDouble(cashPerSecond * 60 * minutes);
                }

                moneyText.UpdateValue(moneyTextValue);
            }
        }
        else
        {
            button.interactable = false;

            // The remaining wait in seconds is formatted by TimeConfiguration; the empty money
            // text hides the value while the button is disabled.
            disabledText.text = "Come back in: " + new TimeConfiguration(PlayerData.Instance.SecondsUntilNextTimeWarp).TimeToString();
            moneyText.UpdateValue(string.Empty);
        }

        // Unlike the base class, the tint is written on every call rather than only when Pressed
        // changes.
        if (button.Pressed)
        {
            containerImage.color = pressedColor * originalColor;
        }
        else
        {
            containerImage.color = unpressedColor * originalColor;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Runs after base.Awake, which has already drawn once, so the sprite is settled before the
        // first frame.
        img.sprite = PlayerData.Instance.CanGetDaily30MinTimeWarp ? sprite30Mins : sprite1Hour;
    }

    public override void OnClick()
    {
        if (PlayerData.Instance.CanGetDaily30MinTimeWarp || PlayerData.Instance.CanGetDailyHourTimeWarp)
        {
            timeWarpPopUp.SetActive(true);
        }
    }

    /// <summary>
    /// Re-picks the sprite whenever the panel is shown again, because the available warp may have
    /// changed while it was hidden.
    /// </summary>
    private void OnEnable()
    {
        img.sprite = PlayerData.Instance.CanGetDaily30MinTimeWarp ? sprite30Mins : sprite1Hour;
    }
}
