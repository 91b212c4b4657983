/*
 * Shows one investor's name, level, description, cost and mascot, and lets the player buy its next
 * level. The owning panel must call SetInvestorPanel before any click, because PurchaseInvestor
 * asks that panel for a warning first. SetInvestor binds the type and rewires the click handlers.
 * RefreshUI re-reads PlayerData on every OnGUI call, so affordability and the pressed tint stay
 * current.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class InvestorsPanelButton : MonoBehaviour
{
    [Header("SpriteExploder")]
    [SerializeField] GameObject spriteExploderPrefab;
    InvestorType type;
    [SerializeField] PressedDownButton button;
    [SerializeField] TextMeshProUGUI investorName;
    [SerializeField] TextMeshProUGUI investorLevel;
    [SerializeField] TextMeshProUGUI investorDescription;
    [SerializeField] MoneyText investorCost;
    InvestorsPanel investPanel;
    [SerializeField] Image investorMascot;

    Color pressedColor = new Color(0.72156864F, 0.72156864F, 0.72156864F);
    Color unpressedColor = new Color(1F, 1F, 1F);




    void SpawnSpriteExploder()
    {

        Debug.Log("spawning sprite exploder on the investor: " + type);
         
        // Spawned under the button to take its position, then reparented to this row's
        // grandparent.
        Instantiate(spriteExploderPrefab, button.transform).transform.SetParent(transform.parent.parent);
        
    }

    public void SetInvestorPanel(InvestorsPanel panel)
    {
        investPanel = panel;
    }

    public void SetInvestor(InvestorType _type)
    {


        investorMascot.sprite = MascotSprites.Instance.GetMascot(_type);

        type = _type;


        

        // Clearing first stops repeated SetInvestor calls from stacking handlers. The sounds and
        // the exploder still fire when the warning blocks the purchase.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(PurchaseInvestor);
        button.onClick.AddListener(() =>
       {
           SoundController.Instance.PlaySoundOneShot(SoundType.Bass_Affirm);
           SoundController.Instance.PlaySoundOneShot(SoundType.Coin2);
       });

        button.onClick.AddListener(SpawnSpriteExploder);

        RefreshUI();
    }

    void PurchaseInvestor()
    {
        if (!investPanel.InvestorWarning(type))
        {
            Debug.Log("investor purchase is: " + PlayerData.Instance.PurchaseInvestor(type));

            RefreshUI();
        }
    }

    void RefreshUI()
    {

        // Prestige must cover the next level's cost; a cost of 500 with 499 prestige disables the
        // button.
        button.interactable = PlayerData.Instance.GetInvestor(type).CostForNextLevel <= PlayerData.Instance.Prestige;

        string displayName, description;
        Investor.TextInfo(out displayName, out description, type);
        investorName.text = displayName.ToUpper();
        // The level shown is count plus one, so a count of 0 displays "LVL 1".
        investorLevel.text = "LVL " + (PlayerData.Instance.GetInvestor(type).count + 1).ToString();
        investorDescription.text = description.ToUpper();
        investorCost.UpdateValue(PlayerData.Instance.GetInvestor(type).CostForNextLevel);

        if (button.Pressed)
            GetComponent<Image>().color = pressedColor;
        else GetComponent<Image>().color = unpressedColor;
    }

    private void OnGUI()
    {
        RefreshUI();
    }
}
