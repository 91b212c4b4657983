/*
 * Specialises the panel alert to investors. Prestige is the currency, and the investors panel
 * supplies the current and next costs after regenerating them.
 */
using UnityEngine;

public class InvestorAlert : MultiPanelAlert
{
    [SerializeField] InvestorsPanel investorsPanel;


    protected override void Awake()
    {
        // Costs are configured before the base Awake so the first AlertUpdate compares against
        // real values instead of zeros.
        ConfigureHighestCost();
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void AlertUpdate()
    {
        // Prestige is read fresh each frame before the base comparison runs.
        currency = PlayerData.Instance.Prestige;
        base.AlertUpdate();
    }

    public override void ConfigureHighestCost()
    {
        base.ConfigureHighestCost();

        // Costs are regenerated first so CurrentCost and NextCost reflect the latest state.
        investorsPanel.GenerateAllInvestorCost();

        currentCost = investorsPanel.CurrentCost;
        nextCost = investorsPanel.NextCost;
    }
}
