/*
 * Upgrade alert that uses money as the currency. It compares against the upgrade list, and its
 * cost pair brackets the player's money: the most expensive affordable upgrade in list order and
 * the first one that is not affordable. With no upgrades the comparison is skipped entirely.
 */
using UnityEngine;

public class UpgradeAlert : MultiPanelAlert
{
    [SerializeField] UpgradesPanel upgradesPanel;


    protected override void Awake()
    {
        ConfigureHighestCost();
        base.Awake();
    }

    protected override void Update()
    {
        // With an empty list currentCost becomes -1, and AlertUpdate below then skips the base
        // comparison.
        if (PlayerData.Instance.Upgrades.Count <= 0)
            currentCost = -1;

        base.Update();
    }

    public override void AlertUpdate()
    {
        if (PlayerData.Instance.Upgrades.Count > 0)
        {
            currency = PlayerData.Instance.Money;
            base.AlertUpdate();
        }
    }

    public override void ConfigureHighestCost()
    {
        base.ConfigureHighestCost();

        currentCost = 0;

        // Walks the upgrades in order until one costs at least currency. For costs 10, 50, 200 and
        // currency 60 this gives currentCost 50 and nextCost 200. Currency 500 gives 200 and 200,
        // which the base treats as no higher tier.
        for (int i = 0; i < PlayerData.Instance.Upgrades.Count; i++)
        {
            nextCost = PlayerData.Instance.Upgrades[i].Upgrade_Cost;
            // Uses the currency stored earlier; on the call from Awake it is still 0, so
            // currentCost stays 0 and nextCost is the first upgrade's cost.
            if (PlayerData.Instance.Upgrades[i].Upgrade_Cost < currency)
                currentCost = PlayerData.Instance.Upgrades[i].Upgrade_Cost;
            else
                break;
        }
    }
}
