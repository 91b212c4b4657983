/*
 * Lists pending upgrades from PlayerData.Instance.Upgrades as stacked rows in a scrolling content
 * area, at most maxButtons at a time, and buys them one by one or all at once. upgradeButtons
 * mirrors the front of the pending list: each purchase through a row removes it, shifts the rows
 * below up and calls RefreshUpgrades to fill the freed slot. RefreshAllUpgradesButton stores how
 * many leading upgrades the player can afford and their summed cost in howManyCanBuy, currentCost
 * and nextCost. RefreshPurchaseAllCheck and PurchaseAll read those values. Awake must size the row
 * gap before Start builds the first rows.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradesPanel : MonoBehaviour {

    [Header("SpriteExploder")]
    [SerializeField] private GameObject spriteExploderPrefab;

    [SerializeField]
    private TextMeshProUGUI totalUpgradesText;

    [SerializeField]
    private Button BuyAllUpgradesButton;

    [SerializeField]
    private GameObject allUpgradesOwned;

    [SerializeField]
    private GameObject upgradeButtonPrefab;

    [SerializeField]
    private RectTransform content;

    [SerializeField]
    private float buttonOffset = 10;

    [SerializeField]
    private int maxButtons = 20;

    [SerializeField]
    private List<GameObject> upgradeButtons;

    [SerializeField]
    private MoneyText QuickBuyText;

    /// <summary>
    /// Set by RefreshAllUpgradesButton: the count of leading pending upgrades the money covers,
    /// their summed cost, and that sum plus the next upgrade.
    /// </summary>
    public int howManyCanBuy = 0;

    public double currentCost = 0;

    public double nextCost = 0;

    /// <summary>
    /// Pending count seen by the last check; a change forces RefreshPurchaseAllCheck to recompute
    /// the buy-all values.
    /// </summary>
    private int upgradesLeft = 0;

    private int ownedUpgrades = 0;
    private int totalUpgrades = 0;

    void Awake()
    {
        // Replaces the inspector value with 15% of a row's height, e.g. a 15-unit gap for 100-unit
        // rows.
        buttonOffset = upgradeButtonPrefab.GetComponent<RectTransform>().rect.height * 0.15f;
        BuyAllUpgradesButton.onClick.AddListener(PurchaseAll);
        BuyAllUpgradesButton.onClick.AddListener(SpawnSpriteExploder);
    }

    void SpawnSpriteExploder()
    {
        Instantiate(spriteExploderPrefab, BuyAllUpgradesButton.transform);
    }

    void Start()
    {
        LoadUpgrades();
        RefreshTotalUpgrades();
    }

    private void OnEnable()
    {
        RefreshPurchaseAllCheck();
    }

    void RefreshTotalUpgrades()
    {
        // Owned count is summed over all rooms; e.g. rooms owning 3 and 2 with 4 pending show
        // "5/9".
        ownedUpgrades = 0;
        foreach (int i in PlayerData.Instance.GameRooms.Select(x => x.RoomSaveData.ownedUpgrades.Count))
        {
            ownedUpgrades += i;
        }
        // The total is fixed here at Start; later purchases only raise ownedUpgrades.
        totalUpgrades = ownedUpgrades + PlayerData.Instance.Upgrades.Count;
        totalUpgradesText.text = "TOTAL UPGRADES: " + ownedUpgrades + "/" + totalUpgrades;
    }

    void OnGUI()
    {
        RefreshPurchaseAllCheck();
        RefreshUpgrades();
        totalUpgradesText.text = "TOTAL UPGRADES: " + ownedUpgrades + "/" + totalUpgrades;
    }

    public void PurchaseAll()
    {
        if (PlayerData.Instance.Upgrades.Count == 0 || howManyCanBuy == 0)
        {
            return;
        }

        // Clamped so the loop never asks for more purchases than upgrades remain.
        if (howManyCanBuy > PlayerData.Instance.Upgrades.Count)
        {
            howManyCanBuy = PlayerData.Instance.Upgrades.Count;
        }

        // Each pass buys the top row; a successful buy removes that row and refills the list, so
        // index 0 then holds the next pending upgrade.
        for (int i = 0; i < howManyCanBuy; i++)
        {
            if (upgradeButtons.Count > 0)
            {
                BuyUpgrade(upgradeButtons[0].GetComponent<UpgradesPanelButton>());
            }

            else
            {
                // With no rows shown, buys straight from the pending list; this overload leaves
                // upgradeButtons untouched.
                BuyUpgrade(PlayerData.Instance.Upgrades[0]);
            }
        }
        SoundController.Instance.PlaySoundOneShot(SoundType.QuickPurchase);
        RefreshUpgrades();
        RefreshPurchaseAllCheck();
    }

    public void RefreshPurchaseAllCheck()
    {
        if (PlayerData.Instance.Upgrades.Count == 0)
        {
            BuyAllUpgradesButton.interactable = false;
            QuickBuyText.UpdateValue("ALL PURCHASED!");
            allUpgradesOwned.SetActive(true);
            return;
        }

        if (upgradesLeft != PlayerData.Instance.Upgrades.Count)
        {
            upgradesLeft = PlayerData.Instance.Upgrades.Count;
            RefreshAllUpgradesButton();
            allUpgradesOwned.SetActive(false);
            return;
        }

        // While money stays in [currentCost, nextCost), the affordable count cannot change, so the
        // recompute is skipped; this matters because OnGUI calls this method several times per
        // frame.
        if (PlayerData.Instance.Money >= currentCost && PlayerData.Instance.Money < nextCost)
        {
            return;
        }

        // currentCost equal to the first upgrade's cost with money below it means nothing is
        // affordable, so the button only needs disabling.
        if (PlayerData.Instance.Money < currentCost && PlayerData.Instance.Upgrades[0].Upgrade_Cost == currentCost)
        {
            BuyAllUpgradesButton.interactable = false;
            return;
        }

        RefreshAllUpgradesButton();
    }

    /// <summary>
    /// Adds pending costs in list order until the running sum passes the money. With costs 10, 20,
    /// 50 and money 35, the sums go 10, then 30, then 80 &gt; 35, which stops the loop with count
    /// 2, currentCost 30, nextCost 80, and the button shows 30.
    /// </summary>
    private void RefreshAllUpgradesButton()
    {
        nextCost = 0;
        currentCost = 0;
        int count = 0;

        for (; count < PlayerData.Instance.Upgrades.Count; count++)
        {
            nextCost = currentCost + PlayerData.Instance.Upgrades[count].Upgrade_Cost;
            if (nextCost > PlayerData.Instance.Money)
            {
                // Even the first upgrade is unaffordable, so the label shows its own cost rather
                // than zero.
                if (currentCost == 0)
                {
                    currentCost = PlayerData.Instance.Upgrades[0].Upgrade_Cost;
                    BuyAllUpgradesButton.interactable = false;
                    QuickBuyText.UpdateValue(nextCost);
                }
                break;
            }
            currentCost = nextCost;
        }

        // Equal sums with count 0 only occur when the first upgrade is unaffordable, e.g. costs
        // 10, 20 with money 5.
        if (currentCost == nextCost && count == 0)
        {
            currentCost = PlayerData.Instance.Upgrades[0].Upgrade_Cost;
            BuyAllUpgradesButton.interactable = false;
            howManyCanBuy = 0;
        }
        else
        {
            // Also covers buying everything: costs 10, 20, 50 with money 100 end with both sums 80
            // and count 3.
            BuyAllUpgradesButton.interactable = true;
            howManyCanBuy = count;
        }

        QuickBuyText.UpdateValue(currentCost);
    }

    private void LoadUpgrades()
    {
        RefreshUpgrades();
    }

    private void RefreshUpgrades()
    {
        foreach (var upgrade in PlayerData.Instance.Upgrades)
        {
            // Stops adding rows once maxButtons exist, so long pending lists are shown in chunks.
            if (upgradeButtons.Count < maxButtons && PlayerData.Instance.Upgrades.Count >= 1)
            {
                if (upgradeButtons.Select(x => x.GetComponent<UpgradesPanelButton>().upgrade).Contains(upgrade))
                {
                    continue;
                }
                // GameRooms is indexed by the upgrade's room_type cast to int.
                AddButton(PlayerData.Instance.GameRooms[(int)upgrade.room_type], upgrade);
            }
            else
            {
                break;
            }
        }
    }

    private void AddButton(Room room, Upgrade upgrade)
    {
        //add new button;
        GameObject newUpgradeButton = Instantiate(upgradeButtonPrefab, content);
        Vector3 newAnchoredPosition = newUpgradeButton.GetComponent<RectTransform>().anchoredPosition;
        // Row n moves down by n times height plus gap; with height 100 and gap 15 the third row (n
        // = 2) sits 230 below the first.
        newAnchoredPosition.y -=
            (buttonOffset * upgradeButtons.Count) + (newUpgradeButton.GetComponent<RectTransform>().rect.height * (upgradeButtons.Count)) ;
        newUpgradeButton.GetComponent<RectTransform>().anchoredPosition = newAnchoredPosition;

        upgradeButtons.Add(newUpgradeButton);

        float newContentHeight = newUpgradeButton.GetComponent<RectTransform>().rect.height;

        // Content spans every row and the gaps between them: three such rows give 3*100 + 2*15 =
        // 330.
        newContentHeight = (newContentHeight * upgradeButtons.Count) + (buttonOffset * (upgradeButtons.Count - 1));

        Vector2 newContentSize = content.sizeDelta;

        newContentSize.y = newContentHeight;
        content.sizeDelta = newContentSize;

        UpgradesPanelButton upgradeButton = newUpgradeButton.GetComponent<UpgradesPanelButton>();

        upgradeButton.SetRoom(room, upgrade);
        upgradeButton.AddListener ( () => BuyUpgrade(upgradeButton) );
    }

    public void BuyUpgrade(Upgrade upgrade)
    {
        if (upgrade != null)
        {
            Room room = PlayerData.Instance.GameRooms[(int)upgrade.room_type];

            // Counts only a purchase that Room.PurchaseUpgrade reports as done.
            ownedUpgrades += room.PurchaseUpgrade(upgrade, false) ? 1 : 0;
        }
    }

    public void GetFreeUpgrade()
    {
        BuyTopUpgrade(free: true);
    }

    public void BuyTopUpgrade()
    {
        BuyTopUpgrade(free: false);
    }

    /// <summary>
    /// The free flag is passed through to Room.PurchaseUpgrade unchanged; the top row is used when
    /// present, otherwise the head of the pending list.
    /// </summary>
    private void BuyTopUpgrade(bool free)
    {
        if (upgradeButtons.Count > 0)
        {
            UpgradesPanelButton upgradeButton = upgradeButtons[0].GetComponent<UpgradesPanelButton>();
            if (upgradeButton.upgrade != null)
            {
                if (upgradeButton.Room.PurchaseUpgrade(upgradeButton.upgrade, free))
                {
                    ownedUpgrades++;
                    RemoveUpgradeButton(upgradeButton.gameObject);
                }
            }
        }
        else
        {
            if (PlayerData.Instance.Upgrades.Count > 0)
            {
                Room room = PlayerData.Instance.GameRooms[(int)PlayerData.Instance.Upgrades[0].room_type];

                ownedUpgrades += room.PurchaseUpgrade(PlayerData.Instance.Upgrades[0], free) ? 1 : 0;
            }
        }
    }

    public void BuyUpgrade(UpgradesPanelButton upgradeButton)
    {
        if (upgradeButton.upgrade != null)
        {
            if (upgradeButton.Room.PurchaseUpgrade(upgradeButton.upgrade, false))
            {
                ownedUpgrades++;
                RemoveUpgradeButton(upgradeButton.gameObject);
            }
        }
    }

    void RemoveUpgradeButton(GameObject upgradeButton)
    {
        int upgradebuttonIndex = upgradeButtons.IndexOf(upgradeButton);
        upgradeButtons.RemoveAt(upgradebuttonIndex);
        Destroy(upgradeButton);

        // Destroy takes effect at the end of the frame, so the removed row's height can still be
        // read here.
        float removedHeight = upgradeButton.GetComponent<RectTransform>().rect.height + buttonOffset;
        if (upgradebuttonIndex < upgradeButtons.Count)
        {
            for (int i = upgradebuttonIndex; i < upgradeButtons.Count; i++)
            {
                GameObject go = upgradeButtons[i];
                Vector3 newAnchoredPosition = go.GetComponent<RectTransform>().anchoredPosition;
                // Rows below the removed one rise by one row plus its gap to close the hole.
                newAnchoredPosition.y += removedHeight;
                go.GetComponent<RectTransform>().anchoredPosition = newAnchoredPosition;
            }
        }

        Vector2 newContentSize = content.sizeDelta;

        newContentSize.y -= removedHeight;

        content.sizeDelta = newContentSize;

        // Refills the freed slot from the pending list.
        RefreshUpgrades();
    }
}
