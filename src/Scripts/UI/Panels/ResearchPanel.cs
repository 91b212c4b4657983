/*
 * Drives the research screen from PlayerData. Every frame, Update fills in the next level of the
 * four lines, enables the buttons the player can afford, and shows progress and hurry cost while a
 * research runs. Progress is wall-clock time since researchStart divided by the research's
 * Duration. Starting and hurrying go through PlayerData, and RefreshQuickBuyButton launches a
 * coroutine on PlayerData that finishes the research when progress reaches 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the next level of each research line, starts and hurries research, and finishes it once its time is up
/// </summary>
public class ResearchPanel : MonoBehaviour
{
    [Serializable]
    private class ResearchLine
    {
        public TextMeshProUGUI levelText;
        public TextMeshProUGUI descriptionText;
        public MoneyText costText;
        public Button startButton;
    }

    private static ResearchPanel instance;
    public static ResearchPanel Instance { get { return instance; } }

    [Header("Research Lines")]
    [SerializeField] private ResearchLine utilityLine;
    [SerializeField] private ResearchLine marketingLine;
    [SerializeField] private ResearchLine outsourcingLine;
    [SerializeField] private ResearchLine synergyLine;

    [Header("Running Research")]
    [SerializeField] private GameObject researchingArea;
    [SerializeField] private TextMeshProUGUI researchingText;
    [SerializeField] private Slider researchProgress;
    [SerializeField] private Button hurryButton;
    [SerializeField] private MoneyText hurryCostText;

    [Header("Quick Buy")]
    [SerializeField] private Button quickBuyButton;
    [SerializeField] private MoneyText quickBuyText;

    // cost of the cheapest line (0 while a research runs) and of the one after it
    public double cost;
    public double nextCost;

    private bool watchingResearch;

    /// <summary>
    /// Built anew on every read; it pairs each research type except None with its line.
    /// </summary>
    private Dictionary<ResearchType, ResearchLine> Lines
    {
        get
        {
            return new Dictionary<ResearchType, ResearchLine>
            {
                { ResearchType.Utility, utilityLine },
                { ResearchType.Marketing, marketingLine },
                { ResearchType.Outsourcing, outsourcingLine },
                { ResearchType.Synergy, synergyLine },
            };
        }
    }

    public double HurryCost
    {
        get
        {
            if (!PlayerData.Instance.Researching)
                return 0;
            // HurryUpCost is given the progress fraction, from 0 to 1.
            return NextResearch(PlayerData.Instance.researchType).HurryUpCost(Progress);
        }
    }

    private double Progress
    {
        get
        {
            // Uses DateTime.Now, so progress ignores Time.timeScale; e.g. 30 seconds into a
            // 120-second research gives 0.25, and a clock set back gives a negative value that the
            // clamp turns to 0.
            double elapsed = DateTime.Now.Subtract(PlayerData.Instance.researchStart).TotalSeconds;
            return IcyUtils.Utilities.Clamp(elapsed / NextResearch(PlayerData.Instance.researchType).Duration, 0, 1);
        }
    }

    public static Research NextResearch(ResearchType type)
    {
        // The stored level plus one, so a line at level 3 offers level 4; any type other than the
        // three named cases, None included, gets a Utility research.
        long level = PlayerData.Instance.ResearchLevel(type) + 1;
        switch (type)
        {
            case ResearchType.Marketing:
                return new Marketing(level);
            case ResearchType.Outsourcing:
                return new Outsourcing(level);
            case ResearchType.Synergy:
                return new Synergy(level);
            default:
                return new Utility(level);
        }
    }

    private void Awake()
    {
        instance = this;

        foreach (var line in Lines)
        {
            ResearchType type = line.Key;
            line.Value.startButton.onClick.AddListener(() => StartResearch(type));
        }
        hurryButton.onClick.AddListener(HurryResearch);
        quickBuyButton.onClick.AddListener(QuickBuy);
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void StartResearch(ResearchType type)
    {
        if (PlayerData.Instance.Researching)
            return;

        // The research starts only when PurchaseProduct returns true.
        if (PlayerData.Instance.PurchaseProduct(NextResearch(type).Cost))
        {
            PlayerData.Instance.StartResearch(type);
        }
        // Starts the finishing coroutine for a new research right away rather than on the next
        // Update.
        RefreshQuickBuyButton();
    }

    public void HurryResearch()
    {
        // Read once, so the check and the charge use the same price while progress moves on.
        double hurryCost = HurryCost;
        if (PlayerData.Instance.Researching && PlayerData.Instance.Money >= hurryCost)
        {
            PlayerData.Instance.EndResearch(hurryCost);
        }
        RefreshQuickBuyButton();
    }

    public void QuickBuy()
    {
        if (!PlayerData.Instance.Researching)
        {
            // Starts the cheapest line; StartResearch still makes the purchase check.
            StartResearch(Lines.Keys.OrderBy(type => NextResearch(type).Cost).First());
        }
    }

    public void RefreshQuickBuyButton()
    {
        // Called every frame, so watchingResearch keeps a second coroutine from starting for the
        // same research.
        if (PlayerData.Instance.Researching && !watchingResearch)
        {
            watchingResearch = true;
            PlayerData.Instance.StartCoroutine(FinishResearchWhenDone());
        }

        List<double> costs = Lines.Keys.Select(type => NextResearch(type).Cost).OrderBy(c => c).ToList();
        // costs holds four sorted values, e.g. 50, 80, 120 and 300, giving cost 50 and nextCost
        // 80. Both are 0 while a research runs.
        cost = PlayerData.Instance.Researching ? 0 : costs[0];
        nextCost = PlayerData.Instance.Researching ? 0 : costs[1];

        quickBuyButton.interactable = !PlayerData.Instance.Researching && PlayerData.Instance.Money >= cost;
        // The label shows the cheapest cost even while researching, when cost itself is 0.
        quickBuyText.UpdateValue(costs[0]);
    }

    // runs on PlayerData, so the research also finishes while this panel is closed
    private IEnumerator FinishResearchWhenDone()
    {
        while (PlayerData.Instance.Researching && Progress < 1)
        {
            yield return null;
        }
        // Cleared before finishing, so the refresh below can watch a research started meanwhile.
        watchingResearch = false;
        if (PlayerData.Instance.Researching)
        {
            PlayerData.Instance.FinishedResearch();
        }
        RefreshQuickBuyButton();
    }

    private void Update()
    {
        RefreshQuickBuyButton();

        foreach (var line in Lines)
        {
            Research research = NextResearch(line.Key);
            // The label adds 2 to ResearchLevelBonus, so a bonus of 0 reads LVL 2.
            line.Value.levelText.text = "LVL " + (PlayerData.Instance.ResearchLevelBonus(line.Key) + 2);
            line.Value.descriptionText.text = research.ResearchDescription;
            line.Value.costText.UpdateValue(research.Cost);
            line.Value.startButton.interactable = !PlayerData.Instance.Researching && PlayerData.Instance.Money >= research.Cost;
        }

        researchingArea.SetActive(PlayerData.Instance.Researching);
        if (PlayerData.Instance.Researching)
        {
            researchingText.text = PlayerData.Instance.researchType.ToString().ToUpper();
            researchProgress.value = (float)Progress;
            hurryCostText.UpdateValue(HurryCost);
            hurryButton.interactable = PlayerData.Instance.Money >= HurryCost;
        }
    }
}
