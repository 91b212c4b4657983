/*
 * Shows one pending upgrade as a purchase row: title, level, description, cost and a room picture.
 * UpgradesPanel creates it and must call SetRoom before the first OnGUI, since Cost and the button
 * state read the upgrade. Awake adds purchase sounds and a sprite burst to the button; SetRoom and
 * the owning panel add more click listeners. OnGUI then keeps the button's interactable state and
 * pressed tint in step with money and touch.
 */
using PopUps;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradesPanelButton : MonoBehaviour {

    [Header("SpriteExploder")]
    [SerializeField] private GameObject spriteExploderPrefab;

    [SerializeField] private Sprite managerSprite;
    [SerializeField] private Sprite upgradeSprite;

    [SerializeField] private PressedDownButton         purchaseButton;
    [SerializeField] private TextMeshProUGUI           titleText;
    [SerializeField] private TextMeshProUGUI           levelText;
    [SerializeField] private MoneyText                 costText;
    [SerializeField] private TextMeshProUGUI           description;
    [SerializeField] private Image                     roomMascot;

    private Room     room;
    private Upgrade  _upgrade;

    private Image containerImg;

    /// <summary>
    /// A grey of 184/255 per channel tints the row while it is held.
    /// </summary>
    private Color pressedColor = new Color(184/255f, 184/255f, 184/255f);
    private Color unpressedColor = new Color(1f, 1f, 1f);

    public Room Room { get { return room; } }
    public Upgrade upgrade { get { return _upgrade; } }

    /// <summary>
    /// Reads through upgrade, so it fails until SetRoom has run.
    /// </summary>
    public double Cost { get { return upgrade.Upgrade_Cost; } }

    public void SetTitle(string value)
    {
        titleText.text = value.ToUpper();
    }

    public void SetLevel(string value)
    {
        levelText.text = value.ToUpper();
    }

    public void SetDescription(string value)
    {
        description.text = value;
    }

    public void SetCostText(string value)
    {
        costText.UpdateValue(value);
    }

    public void AddListener(UnityEngine.Events.UnityAction call)
    {
        purchaseButton.onClick.AddListener(call);
    }

    private Image buttonContainerImage {
        get {
            if (containerImg == null) containerImg = GetComponent<Image>();
            return containerImg;
        }
    }

    void Awake()
    {
        AddListener(() => {
            SoundController.Instance.PlaySoundOneShot(SoundType.Bass_Affirm);
            SoundController.Instance.PlaySoundOneShot(SoundType.Coin2);
        });
        AddListener(SpawnSpriteExploder);
    }

    void SpawnSpriteExploder()
    {
        GameObject spriteExploder = Instantiate(spriteExploderPrefab, purchaseButton.transform);
        // Reparenting to the grandparent keeps the burst alive when the row is destroyed after a
        // purchase; SetParent keeps its world position by default.
        spriteExploder.transform.SetParent(transform.parent.parent);
    }

    public void SetRoom(Room _room, Upgrade uData)
    {
        room = _room;
        _upgrade = uData;

        bool isManager = upgrade.upgrade_type == UpgradeType.AutoBuy;

        // Rows that are not AutoBuy show the room logo, so the image is moved to (16, 16) and
        // sized 200 by 184.
        if(!isManager) {
            RectTransform rect = roomMascot.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(16, 16);
            rect.sizeDelta = new Vector2(200, 184);
        }

        roomMascot.sprite = isManager ? MascotSprites.Instance.GetMascot(room.RoomType) : MascotSprites.Instance.GetRoomLogo(room.RoomType);

        buttonContainerImage.sprite = upgrade.upgrade_type == UpgradeType.AutoBuy ? managerSprite : upgradeSprite;

        SetTitle(uData.name.ToUpper());
        SetLevel(uData.Level);
        SetDescription(Upgrade.UpgradeDescription(uData));
        

        costText.UpdateValue(Cost);
        
        // AutoBuy rows get an extra sound, so a repeated SetRoom call would add it again.
        if (uData.upgrade_type == UpgradeType.AutoBuy)
            AddListener(() => SoundController.Instance.PlaySoundOneShot(SoundType.AutoClickerPurchased));

    }

    void OnGUI()
    {
        // Recomputed on every GUI event, so the button enables as soon as money reaches the cost.
        purchaseButton.interactable = PlayerData.Instance.Money >= Cost;
        
        if(purchaseButton.Pressed) {
            buttonContainerImage.color = pressedColor;
        } else {
            buttonContainerImage.color = unpressedColor;
        }
    }
}
