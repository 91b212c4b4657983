/*
 * Sells one permanent shop upgrade for gems. Awake caches the container image colour, hooks the
 * purchase to the button and draws once; OnGUI then redraws every GUI event. Once PlayerData
 * reports the upgrade owned, the button is disabled and shows "BOUGHT"; before that it shows a gem
 * icon and the cost. A purchase hands the cost and a callback to PlayerData.SpendGems. Only if
 * AcquirePermanentUpgrade succeeds does the callback call SpendGems(cost) and spawn a sprite
 * exploder.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopUpgradeButton : MonoBehaviour
{
    [Header("SpriteExploder")]
    [SerializeField] GameObject spriteExploderPrefab;
    [SerializeField] TextMeshProUGUI costText;
    [SerializeField] ShopUpgrade upgrade;

    [SerializeField] PressedDownButton upgradeButton;

    [SerializeField] int cost;
    private Image containerImage;

    private Color originalColor;

    private Color pressedColor = new Color(0.72156862745098039215686274509804f, 0.72156862745098039215686274509804f, 0.72156862745098039215686274509804f);
    private Color unpressedColor = new Color(1f, 1f, 1f);
    
    private bool UpgradeOwned { get { return PlayerData.Instance.OwnsShopUpgrade(upgrade); } }

    private void Awake()
    {
        // Captured before RefreshUI, which tints containerImage using originalColor.
        containerImage = GetComponent<Image>();
        originalColor = containerImage.color;

        upgradeButton.onClick.AddListener(PurchaseUpgrade);

        RefreshUI();
    }

    void SpawnSpriteExploder()
    {
        // Spawned under the button for its position, then moved under the grandparent with its
        // world position kept, so it sits outside the button's hierarchy.
        GameObject spriteExploder = Instantiate(spriteExploderPrefab, upgradeButton.transform);
        spriteExploder.transform.SetParent(transform.parent.parent);
    }

    private void RefreshUI()
    {
        bool owned = PlayerData.Instance.OwnsShopUpgrade(upgrade);

        upgradeButton.interactable = !owned;
        // The TextMeshPro sprite tag draws the gem icon inline before the number, e.g. a cost of
        // 50 shows the icon followed by "50".
        costText.text = owned ? "BOUGHT" : "<sprite=\"icon_sprites_atlas\" name=\"Gem\">" + cost.ToString();

        if (upgradeButton.Pressed)
        {
            containerImage.color = originalColor * pressedColor;
        }
        else
        {
            containerImage.color = originalColor * unpressedColor;
        }
    }

    void OnGUI()
    {
        RefreshUI();
    }

    public void PurchaseUpgrade()
    {
        Debug.Log("cost is: " + cost);
        // The permanent upgrade is acquired inside the callback, and SpendGems(cost) and the
        // effect run only when acquisition returns true.
        PlayerData.Instance.SpendGems(() =>
        {
            if (PlayerData.Instance.AcquirePermanentUpgrade(upgrade))
            {
                PlayerData.Instance.SpendGems(cost);
                SpawnSpriteExploder();
            }
        }, cost);   
    }
}
