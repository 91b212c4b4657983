/*
 * Confirms an investor purchase, either one chosen investor or a buy-all through InvestorsPanel,
 * and shows the player's current prestige. The SetInvestor overload called last sets BuySingular,
 * which PurchaseInvestor reads to pick the path before hiding the popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InvestorWarning : PopUps.PopUp
{
	[SerializeField] TextMeshProUGUI costText;

    InvestorType investor;
    [SerializeField] InvestorsPanel investorPanel;
    bool BuySingular;

	

	

	[SerializeField] TextMeshProUGUI prestigeText = null;
    [SerializeField] RectTransform prestigeLogo;
    protected override void OnEnable()
    {
        base.OnEnable();
       

        // Updates prestige counter
        UpdateCurrentPrestige();
       
    }

    /// <summary>
    /// OnGUI can run several times per frame, so the prestige text and logo stay current while the
    /// popup is open.
    /// </summary>
    private void OnGUI()
    {
        UpdateCurrentPrestige();

    }

    void UpdateCurrentPrestige()
    {
        prestigeText.text = IcyUtils.Utilities.LargeNum(PlayerData.Instance.Prestige);
        // Places the logo left of the text by half the text width plus 20; with 100 units of text
        // width it sits at x = -70.
        prestigeLogo.anchoredPosition = new Vector2(-prestigeText.preferredWidth * .5f - 20, 0);
        

    }

    public void SetInvestor(InvestorType _investor)
	{
        BuySingular = true;
        investor = _investor;
		if (costText != null)
            costText.text = "SPEND " + IcyUtils.Utilities.LargeNumToString(Investor.CalcCost(PlayerData.Instance.GetInvestor(investor).count)); 
    }

    public void SetInvestor(double cost)
    {
        BuySingular = false;
        if (costText != null)
        {
            costText.text = "ARE YOU SURE YOU WOULD LIKE TO BUY ALL AVAILABLE INVESTORS?";

            costText.text = "COST " + IcyUtils.Utilities.LargeNumToString(cost);
        }
    }


    public void PurchaseInvestor()
    {
        if(BuySingular)
        PlayerData.Instance.PurchaseInvestor(investor);

        else
        {
            investorPanel.QuickBuyInvestors();
            
        }

        SetActive(false);
    }


   
}
