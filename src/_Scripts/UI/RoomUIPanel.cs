/*
 * Shows one room's shop card: name, owned count with a progress slider, returns and timer, and a
 * buy button with its cost. Outside code pushes values through the Update and Set methods.
 * RefreshUI runs on Start and on every OnGUI call and re-derives affordability, the greyed look
 * and the multiplier tag from the stored Cost and Count. A closed-room variant hides its buy
 * button and slides shutters up when opened, then disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using IcyUtils;

public class RoomUIPanel : MonoBehaviour
{
    [Header("SpriteExploder")]
    [SerializeField]
    GameObject spriteExploderPrefab;

    [Header("GreyScale Material")]
    [SerializeField]
    private Material greyScaleMaterial;

    /// <summary>
    /// Set through SetRoomType before UpdateBuyCost, which asks CostGenerator whether this room's
    /// cost is still being worked out.
    /// </summary>
    private RoomType roomType;

    [SerializeField]
    private TextMeshProUGUI roomName;
    [SerializeField]
    private TextMeshProUGUI buildingCount;

    [Header("Returns money")]
    [SerializeField]
    private TextMeshProUGUI returnValue;
    [SerializeField]
    private TextMeshProUGUI returnDefinition;

    [Header("Returns TimeTaken Area")]
    [SerializeField]
    private RectTransform returnsTimeSymbol;
    [SerializeField]
    private TextMeshProUGUI timeTakenText;
    [SerializeField]
    private GameObject TimeTakenContainer;

    [SerializeField]
    private Slider returnSlider;

    [SerializeField]
    private GameObject scrollingImage;

    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private MoneyText BuyCost;

    [SerializeField]
    private GameObject countTag;
    [SerializeField]
    private TextMeshProUGUI countText;

    [SerializeField]
    private Color countTextGrey;
    [SerializeField]
    private Color countTextColor;

    [SerializeField]
    private Slider buildingCountSlider;

    /// <summary>
    /// Last cost pushed in, compared with the player's money in RefreshUI.
    /// </summary>
    private double Cost;
    private float newAnchor = 1f;
    private bool Max;
    /// <summary>
    /// Purchase count for the max multiplier; UpdateBuyCost zeroes it and UpdateBuyMax sets it.
    /// </summary>
    private long Count;
    private long roomsOwned;
    private UnlockData data;

    [SerializeField]
    private bool closedRoomUI;

    [SerializeField]
    private GameObject MoneyPrefab;

    /// <summary>
    /// Captured in Awake only for open-room panels. UpdateReturnsValue restores it when returns are
    /// not per second.
    /// </summary>
    Vector2 originalReturnsMaxAnchor;

    public void SetRoomType(RoomType type)
    {
        roomType = type;
    }

    public void SpawnMoneyText(double cost)
    {
        GameObject money = Instantiate(MoneyPrefab, transform.parent);
        FloatingMoney fm = money.GetComponent<FloatingMoney>();
        fm.SetMoney(cost);
        fm.setPos(this.gameObject);
    }

    public void UpdateRoomName(string name)
    {
        roomName.text = name;
    }

    public void UpdateBuildingCount(long val)
    {
        // roomsOwned starts at 0, so the first nonzero count rebuilds the slider, while a repeated
        // count does not.
        if (val != roomsOwned)
        {
            //New building unlocked
            roomsOwned = val;
            GenerateBuildingCountSlider();
        }

        roomsOwned = val;
        buildingCount.text = val.ToString();
    }

    public void UpdateTimeTaken(double timeTaken)
    {
        timeTakenText.text = Utilities.SecondsTimeString(timeTaken, "N0");
    }

    public void UpdateSlider(float val)
    {
        returnSlider.value = Mathf.Clamp01(val);
        // The timer is hidden when the slider is empty or full; for example, 0.5 shows it and 1
        // hides it.
        TimeTakenContainer.SetActive(val != 1 && val != 0);
    }

    public void UpdateReturnsValue(double value, bool perSecond)
    {
        value = Utilities.FixMassiveDouble(value);

        RectTransform definitionRectTransform = returnDefinition.GetComponent<RectTransform>();
        
        // The suffix text's left edge starts 50 px past the rendered width of the value text, so
        // the two sit side by side.
        definitionRectTransform.offsetMin = new Vector2(returnValue.renderedWidth + 25 + 25, definitionRectTransform.offsetMin.y);

        float actual_AnchorMax_X = perSecond ? newAnchor : originalReturnsMaxAnchor.x;

        definitionRectTransform.anchorMax = new Vector2(actual_AnchorMax_X, originalReturnsMaxAnchor.y );

        Vector4 margin = returnDefinition.margin;
        if (perSecond)
        {
            definitionRectTransform.offsetMax = new Vector2(-25, definitionRectTransform.offsetMax.y);
            returnDefinition.fontSizeMax = 80;
            // Font size 40 maps to 0 and 80 to 1, and the bottom margin shrinks from 10 to 0 to
            // match; for example, 60 gives 5. Mathf.Lerp clamps, so sizes under 40 keep 10.
            float norm = (returnDefinition.fontSize - 40) / 40;

            margin.w = Mathf.Lerp(10, 0, norm);
        }
        else
        {
            returnDefinition.fontSizeMax = 40;
            definitionRectTransform.offsetMax = new Vector2(0, definitionRectTransform.offsetMax.y);
            margin.w = 10;
        }
        returnDefinition.margin = margin;


        
        returnValue.text = "<sprite=\"icon_sprites_atlas\" name=\"Coin\">" + Utilities.LargeNumToString(value);
        string define = Utilities.CostToMoneyDefine(value);
        // The money unit suffix, if any, followed by the per-second marker when returns are per
        // second.
        returnDefinition.text = (define.Length > 0 ? define : string.Empty) + (perSecond ? " / sec" : string.Empty);
    }
    public void Update()
    {

    }

    public void UpdateBuyButton(bool active)
    {
        buyButton.enabled = active;
    }

    public void BuyButtonOnClick(UnityAction call)
    {
        // Listeners pile up with each call. Every click also spawns the exploder at the button and
        // moves it to the button's parent, keeping its world position.
        buyButton.onClick.AddListener(call);
        buyButton.onClick.AddListener(
            () =>
            {
                Instantiate(spriteExploderPrefab, buyButton.transform).transform.SetParent(buyButton.transform.parent);
            });
    }

    public void UpdateBuyCost(double cost)
    {
        Count = 0;
        Max = false;

        Cost = cost;

        // Shows a placeholder while the cost is pending, otherwise the cost, or FREE for zero or
        // less. It also leaves max mode.
        if (CostGenerator.Instance.IsCalculatingCost(roomType))
        {
            BuyCost.UpdateValue("Calculating");
        }
        else if (cost > 0)
        {
            BuyCost.UpdateValue(cost);
        }
        else
        {
            BuyCost.UpdateValue("FREE");
        }
    }


    public void UpdateBuyMax(double cost, long count)
    {
        Count = count;
        Cost = cost;
        Max = true;

        if (cost > 0)
        {
            BuyCost.UpdateValue(cost);
        }
        else
        {
            BuyCost.UpdateValue("FREE");
        }
    }

    private void Awake()
    {
        if (closedRoomUI)
        {
            // These sound listeners are added in Awake, so they run before listeners added later
            // through BuyButtonOnClick.
            buyButton.onClick.AddListener(() => { SoundController.Instance.PlaySoundOneShot(SoundType.buyNewShop1); });
            buyButton.onClick.AddListener(() => { SoundController.Instance.PlaySoundOneShot(SoundType.buyNewShop2); });
        }
        else
        {
            originalReturnsMaxAnchor = returnDefinition.GetComponent<RectTransform>().anchorMax;
            buyButton.onClick.AddListener(() => { SoundController.Instance.PlaySoundOneShot(SoundType.Bass_Affirm); });
            buyButton.onClick.AddListener(() => { SoundController.Instance.PlaySoundOneShot(SoundType.Coin2); });
        }
    }

    private void Start()
    {
        RefreshUI();
    }


    /// <summary>
    /// OnGUI can fire several times per frame, so the panel refreshes at least as often as it
    /// draws; disabling the component stops these calls.
    /// </summary>
    void OnGUI()
    {
        RefreshUI();
    }

    public void ApplyScrollMaterial()
    {
        if (scrollingImage.activeInHierarchy == false)
        {
            scrollingImage.SetActive(true); // Activates image if it's off.
        }
    }

    void RefreshUI()
    {
        // Affordability drives interactability, the greyscale intensity (1 when unaffordable) and
        // the count tag colour.
        bool canAfford = PlayerData.Instance.Money >= Cost;
        buyButton.interactable = canAfford;
        greyScaleMaterial.SetFloat("_intensity", buyButton.interactable ? 0 : 1);
        countText.color = buyButton.interactable ? countTextColor : countTextGrey;

        if (PlayerData.Instance.costMulti != CostMulti.OneTimes)
        {
            countTag.SetActive(true);

            switch (PlayerData.Instance.costMulti)
            {
                case CostMulti.TenTimes:
                    countText.text = "X " + 10;
                    break;
                case CostMulti.HundredTimes:
                    countText.text = "X " + 100;
                    break;
                case CostMulti.Max:
                    // In max mode, with more than one purchase the player cannot afford, the cost
                    // label is replaced by a placeholder.
                    if (Count > 1 && PlayerData.Instance.Money < Cost)
                    {
                        BuyCost.UpdateValue("Calculating...");
                    }
                    countText.text = "X " + Count;
                    break;
            }
        }
        else
        {
            countTag.SetActive(false);
        }
    }

    public bool AreShuttersUp
    {
        get
        {
            // True once the buy button is inactive, which OpenClosedRoom causes before the shutter
            // animation.
            return !buyButton.gameObject.activeInHierarchy;
        }
    }
   
    public void OpenClosedRoom()
    {
        if (closedRoomUI)
        {
            buyButton.gameObject.SetActive(false);
            StartCoroutine(PullUpShutters());
        }
    }

    /// <summary>
    /// Slides the shutters up by their own height over 0.8 s on an eased curve, then disables the
    /// component, which ends the OnGUI refreshes.
    /// </summary>
    IEnumerator PullUpShutters()
    {
        float t = 0.0f;
        float timeTaken = 0.8f;

        Vector2 startPos = shutters.anchoredPosition;
        Vector2 endPos = startPos + new Vector2(0.0f, shutters.rect.height);
        while (t < 1.0f)
        {
            t += Time.deltaTime / timeTaken;
            shutters.anchoredPosition = Vector2.Lerp(startPos, endPos, Utilities.PowerClamp(t, 2.0f));
            yield return null;
        }
        this.enabled = false;
    }

    public void SetActive(bool enable)
    {
        // Only acts while the component is enabled. Each call also shifts the shutters up by their
        // full height at once, and passing false disables the component.
        if(this.enabled)
        {
            buyButton.gameObject.SetActive(enable);
            this.enabled = enable;
            shutters.anchoredPosition = shutters.anchoredPosition + new Vector2(0.0f, shutters.rect.height);
        }
    }

    void GenerateBuildingCountSlider()
    {
        //Generate lerp between the two slider min max
        data = Unlock.GetUnlockData(roomsOwned);
        
        // The slider position is derived from the unlock data fetched for the owned count.
        float val = Unlock.CalcSliderVal(data, roomsOwned);

        buildingCountSlider.value = val;
    }

    [SerializeField]
    RectTransform shutters;
}
