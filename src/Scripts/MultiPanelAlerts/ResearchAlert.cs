/*
 * Research alert: money is the currency, and every cost includes the research hurry cost. After
 * the base comparison it adds its own rules. While the research panel is hidden, a running
 * research that the player can afford to hurry raises the alert once. researchingAndSeen keeps it
 * from being raised again until research stops. While the panel is visible the alert stays hidden,
 * and affordable running research counts as already seen.
 */
using UnityEngine;

public class ResearchAlert : MultiPanelAlert
{
    [SerializeField] ResearchPanel researchPanel;
    bool researchingAndSeen;

    protected override void Awake()
    {
        // Deactivating the object in Awake does not stop the rest of Awake, so costs are still
        // configured.
        if (PlayerData.Instance.TutorialPhase <= TutorialPhase.mainapp1_unlocksScreenTutNoBack)
        {
            gameObject.SetActive(false);
        }

        ConfigureHighestCost();
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void AlertUpdate()
    {
        currency = PlayerData.Instance.Money;

        // Costs are taken from the panel on every frame, each raised by HurryCost, before the base
        // comparison uses them.
        currentCost = researchPanel.cost + researchPanel.HurryCost;
        nextCost = researchPanel.nextCost + researchPanel.HurryCost;

        base.AlertUpdate();

        if (!researchPanel.gameObject.activeInHierarchy)
        {
            // Raised only once per running research; the flag is cleared again when research
            // stops.
            if (PlayerData.Instance.Researching && currency > researchPanel.HurryCost && !researchingAndSeen)
            {
                researchingAndSeen = true;
                shaker.SetActive(true);
                seen = false;
            }
            else if (!PlayerData.Instance.Researching)
            {
                // With no research and a zero cost the alert is cleared and marked seen.
                if(currentCost == 0)
                {
                    shaker.SetActive(false);
                    seen = true;
                }
                researchingAndSeen = false;
            }
        }
        else
        {
            shaker.SetActive(false);

            // Marks affordable running research as already seen while the panel is open, so
            // closing the panel does not raise it again.
            if (PlayerData.Instance.Researching && currency >= researchPanel.HurryCost)
            {
                researchingAndSeen = true;
            }
            else
            {
                researchingAndSeen = false;
            }
        }
    }

    public override void ConfigureHighestCost()
    {
        base.ConfigureHighestCost();

        if (!researchPanel.gameObject.activeInHierarchy)
        {
            // The quick-buy button is refreshed only while the panel is hidden, before its costs
            // are read below.
            researchPanel.RefreshQuickBuyButton();
        }



        currency = PlayerData.Instance.Money;

        // A changed panel cost the player can already exceed raises the alert before the new costs
        // are stored; e.g. old currentCost 100, new 150, money 200 raises it.
        if (currentCost != researchPanel.cost + researchPanel.HurryCost && currency > currentCost)
        {
            shaker.SetActive(true);
            seen = false;
        }

        currentCost = researchPanel.cost + researchPanel.HurryCost;
        nextCost = researchPanel.nextCost + researchPanel.HurryCost;
    }
}
