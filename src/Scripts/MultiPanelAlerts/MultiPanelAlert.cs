/*
 * Drives a "shaker" alert object on a tab when the player can afford more than the next cost tier.
 * Subclasses fill in currency, currentCost and nextCost. Update runs AlertUpdate every frame, and
 * AlertUpdate calls ConfigureHighestCost again whenever the currency leaves the band between the
 * current and next cost. Opening the tab's panel hides the alert and marks it seen.
 */
using UnityEngine;

public class MultiPanelAlert : MonoBehaviour
{
    [SerializeField] protected GameObject shaker;
    [SerializeField] protected MultiPanelPopUp tab;

    protected double currentCost = 0.0d;
    protected double nextCost = 0.0d;
    protected double currency = 0.0d;

    /// <summary>
    /// False while the shaker is showing an unseen alert; starts true.
    /// </summary>
    protected bool seen = true;
    public bool Seen { get { return seen; } }


    void OnEnable()
    {
        if (tab.PanelIsActive)
        {
            shaker.SetActive(false);
            seen = true;
        }
    }

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {

    }

    public virtual void ConfigureHighestCost()
    {

    }

    /// <summary>
    /// Example: with currentCost 100 and nextCost 500, currency 50 hides the alert and currency 300
    /// changes nothing. Currency 600 shows it while the panel is closed, then recomputes the costs.
    /// </summary>
    public virtual void AlertUpdate()
    {
        if (tab.PanelIsActive)
        {
            shaker.SetActive(false);
            seen = true;
        }

        // Below the current tier: clear the alert and recompute the costs, since they may have
        // dropped.
        if(currency < currentCost)
        {
            shaker.SetActive(false);
            seen = true;

            ConfigureHighestCost();
        }
        else if (currency > nextCost)
        {
            // Equal costs mean there is no higher tier to reach, so nothing is shown and the costs
            // are left as they are.
            if (nextCost == currentCost)
            {
                return;
            }
            else
            {
                if (!tab.PanelIsActive)
                {
                    shaker.SetActive(true);
                    seen = false;
                }

                ConfigureHighestCost();
            }
        }
    }

    protected virtual void Update()
    {
        AlertUpdate();
    }
}
