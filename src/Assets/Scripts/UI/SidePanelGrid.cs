/*
 * Drives three side-panel buttons from PlayerData. Awake wires each button to open its pop-up. The
 * gem button opens the free-gem pop-up while a daily gem is available, and otherwise opens the
 * shop switched to its gem panel. Update recomputes every frame which buttons are visible, the gem
 * label and the time-warp icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PopUps;

public class SidePanelGrid : MonoBehaviour
{

    [Header("Side Panel Buttons")]
    [SerializeField] private Button adBoostButton;
    [SerializeField] private Button gemButton;
    [SerializeField] private TextMeshProUGUI gemButtonText;
    [SerializeField] private Button timeWarpButton;

    [Header("Related pop ups")]
    [SerializeField] private PopUp freeGemPopUp;
    [SerializeField] private PopUp timeWarpPopUp;
    [SerializeField] private PopUp WatchVideoPopUp;
    [SerializeField] private PopUp shopPopUp;
    [SerializeField] private MultiPanelPopUpManager shopPanelManager;
    [SerializeField] private MultiPanelPopUp gemPanel;

    [Header("TimeWarp Image Changing")]
    [SerializeField] private Sprite timeWarp30MinSprite;
    [SerializeField] private Sprite timeWarp1HourSprite;
    [SerializeField] private Image timeWarpImage;


    private void Awake()
    {
        adBoostButton.onClick.AddListener(WatchVideoOnClick);
        gemButton.onClick.AddListener(FreeGemOnClick);
        timeWarpButton.onClick.AddListener(TimeWarpOnClick);
    }

    private void FreeGemOnClick()
    {
        if (PlayerData.Instance.CanGetDailyGem)
        {
            freeGemPopUp.SetActive(true);
        }
        else
        {
            shopPopUp.SetActive(true);
            shopPanelManager.SwitchPanel(gemPanel);
        }
    }

    private void TimeWarpOnClick()
    {
        timeWarpPopUp.SetActive(true);
    }

    private void WatchVideoOnClick()
    {
        WatchVideoPopUp.SetActive(true);
    }

    void Update()
    {
        gemButtonText.text = PlayerData.Instance.CanGetDailyGem ? "FREE" : "SHOP";
        adBoostButton.gameObject.SetActive(!PlayerData.Instance.AdBoostMaxedOut);
        // The time-warp button also needs AutoBuyers to be true, not just an available daily warp.
        timeWarpButton.gameObject.SetActive((PlayerData.Instance.CanGetDaily30MinTimeWarp || PlayerData.Instance.CanGetDailyHourTimeWarp) && PlayerData.Instance.AutoBuyers);
        // This reads activeInHierarchy right after the two lines above set those buttons. The gem
        // button therefore shows only while the ad boost or time-warp button is hidden, or its
        // parent is inactive. With both of them visible, it is hidden.
        gemButton.gameObject.SetActive(!adBoostButton.gameObject.activeInHierarchy || !timeWarpButton.gameObject.activeInHierarchy);

        // The 30-minute sprite is used whenever that warp is available, even if the hour warp is
        // available too.
        timeWarpImage.sprite = PlayerData.Instance.CanGetDaily30MinTimeWarp ? timeWarp30MinSprite : timeWarp1HourSprite;

        /* AdBoostButton Activation
            1) if AdBoost maxed out hide;
            2) else show;
         */

        /* TimeWarp Activation
            1) if not CanGetDaily30MinTimeWarp & not CanGetDailyHourTimeWarp hide;
            2) if no auto buyers hide;
            3) else show;
         */

        /* GemShop Activation
            1) if can get gem change appearance to free
            2) if not change gem appearance to shop;
         */
    }

}
