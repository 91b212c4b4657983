/*
 * Builds one button per InvestorType and keeps a running estimate of how many investor levels the
 * player's Prestige can buy at once. investorDict mirrors each investor's level from PlayerData;
 * GenerateAllInvestorCost simulates buying levels lowest-level-first into it to set currentCost,
 * the affordable total, and nextCost, the total one level further. Update calls RefreshCosts each
 * frame, which reruns that simulation only when Prestige leaves the range between the two, and
 * OnGUI redraws the Buy All button from them. Pressing Buy All purchases levels through PlayerData
 * one at a time on the lowest-level investor and spawns a sprite exploder on the button.
 */
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds all of the <see cref="InvestorsPanelButton"/> and manages the <see cref="PlayerData"/> when the purchase event is sent
/// </summary>

public class InvestorsPanel : MonoBehaviour
{
    [Header("SpriteExploder")]
    [SerializeField]
    private GameObject spriteExploderPrefab;

    [SerializeField]
    private GameObject investorButtonPrefab;

    [SerializeField]
    private RectTransform content;

    [SerializeField]
    private float buttonOffset = 10f;

    [SerializeField]
    private TextMeshProUGUI totalPrestigeText;

    [SerializeField]
    private List<GameObject> investorButtons;

    [SerializeField]
    private InvestorWarning InvestorWarningPopUp;

    /// <summary>
    /// Lets InvestorWarning show its popup once; reset on OnEnable and on every OnApplicationPause
    /// call, whether pausing or resuming.
    /// </summary>
    private bool alreadyWarned = false;
    
    [SerializeField]
    private Button BuyAllButton;

    [SerializeField]
    private MoneyText BuyAllText;

    /// <summary>
    /// Level per investor type, as a local copy that the cost simulation and QuickBuyInvestors
    /// increment without touching PlayerData.
    /// </summary>
    private Dictionary<InvestorType, int> investorDict = new Dictionary<InvestorType, int>();

    /// <summary>
    /// Cumulative cost of every simulated level Prestige covers; 0 when not even one level is
    /// affordable.
    /// </summary>
    private double currentCost;

    public double CurrentCost
    {
        get
        {
            return currentCost;
        }
    }

    /// <summary>
    /// Cumulative cost including the first level Prestige cannot cover.
    /// </summary>
    private double nextCost;
    
    public double NextCost
    {
        get
        {
            return nextCost;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        alreadyWarned = false;
    }

    private void OnEnable()
    {
        alreadyWarned = false;
    }

    public bool InvestorWarning(InvestorType type)
    {
        if (alreadyWarned)
            return false;

        // Warns when the next level costs more than 1/50 of Prestige: a cost of 10 with Prestige
        // 400 gives 500 > 400, so the popup opens and true is returned; with Prestige 600 it
        // returns false.
        if (PlayerData.Instance.GetInvestor(type).CostForNextLevel * 50 > PlayerData.Instance.Prestige)
        {
            alreadyWarned = true;
            InvestorWarningPopUp.SetInvestor(type);
            InvestorWarningPopUp.SetActive(true);
            return true;
        }

        return false;
    }

    public void GenerateAllInvestorCost()
    {
        // Adds entries and buttons for any InvestorType not yet in the dictionary.
        if (investorDict.Count != System.Enum.GetValues(typeof(InvestorType)).Length)
        {
            LoadInvestors();
        }

        Debug.Log("Generating All Investor Cost");
        currentCost = 0;
        nextCost = 0;
        // Resets the simulated levels to PlayerData's current ones before simulating.
        ReloadDictionary();
        
        do
        {
            //Get the lowest possible 
            int lowestLevelInvestor = investorDict.Min(x => x.Value);
            // Ties go to the first matching entry in dictionary enumeration order.
            InvestorType investorChosen = investorDict.Where(x => x.Value == lowestLevelInvestor).First().Key;

            // With Prestige 100, two investors at level 0 costing 30 each, then a level 1 costing
            // 50: nextCost goes 30, 60, 110; the first two fit, so currentCost ends at 60 and
            // nextCost at 110.
            nextCost += Investor.CalcCost(lowestLevelInvestor);

            //Check if the next level is higher than what the player can afford
            if (PlayerData.Instance.Prestige < nextCost)
            {
                break;
            }

            //set the most recent affordable cost
            currentCost = nextCost;
            // currentCost is only assigned after the check above, so the while condition stays
            // true and the loop ends through the break.
            investorDict[investorChosen]++;

        } while (PlayerData.Instance.Prestige >= currentCost);
    }

    public void QuickBuyWarning()
    {
        // Passes the total Buy All cost to the warning rather than an investor type.
        InvestorWarningPopUp.SetInvestor(currentCost);
        InvestorWarningPopUp.SetActive(true);
    }

    public void QuickBuyInvestors()
    {
        ReloadDictionary();

        //Get the lowest possible 
        int lowestLevelInvestor = investorDict.Min(x => x.Value);
        InvestorType investorChosen = investorDict.Where(x => x.Value == lowestLevelInvestor).First().Key;

        // Each pass checks only the next single level's cost; the local dictionary is advanced so
        // the next lowest-level investor is chosen without rereading PlayerData.
        while (PlayerData.Instance.Prestige >= Investor.CalcCost(lowestLevelInvestor))
        {
            // Stops at the first purchase PlayerData refuses.
            if (!PlayerData.Instance.PurchaseInvestor(investorChosen))
            {
                break;
            }

            investorDict[investorChosen]++;

            //calculate next level
            lowestLevelInvestor = investorDict.Min(x => x.Value);
            investorChosen = investorDict.Where(x => x.Value == lowestLevelInvestor).First().Key;
        }
    }

    private void RefreshUI()
    {
        totalPrestigeText.text = ("TOTAL PRESTIGE: " + IcyUtils.Utilities.LargeNum(PlayerData.Instance.Prestige)).ToUpper();
            
        // With nothing affordable the button shows the first level's price (nextCost) but stays
        // disabled.
        if(currentCost == 0)
        {
            BuyAllText.UpdateValue(nextCost);
        }
        else
        {
            BuyAllText.UpdateValue(currentCost);
        }

        BuyAllButton.interactable = currentCost > 0;        
    }

    private void OnGUI()
    {
        // OnGUI can run several times per frame, so the text is rebuilt on each of those calls.
        RefreshUI();
    }
    
    public void RefreshCosts()
    {
        double prestige = PlayerData.Instance.Prestige;
        // Inside the range from currentCost to nextCost the last simulation still holds: with 60
        // and 110, Prestige 80 skips the work while 40 or 120 reruns it.
        if (prestige > nextCost || prestige < currentCost)
        {
            GenerateAllInvestorCost();
        }
    }

    private void Update()
    {
        RefreshCosts();
    }

    private void Awake()
    {
        // The gap between buttons is 15% of the prefab's height.
        buttonOffset = investorButtonPrefab.GetComponent<RectTransform>().rect.height * 0.15f;
        BuyAllButton.onClick.AddListener(QuickBuyInvestors);
        // Both listeners run on each click, in the order added.
        BuyAllButton.onClick.AddListener(SpawnSpriteExploder);
        LoadInvestors();
        GenerateAllInvestorCost();
    }

    private void SpawnSpriteExploder()
    {
        Instantiate(spriteExploderPrefab, BuyAllButton.transform);
    }

    private void Start()
    {
        RefreshUI();
    }

    private void ReloadDictionary()
    {
        // Keys are copied into a list so values can be written while looping without enumerating
        // the dictionary being changed.
        List<InvestorType> keyList = investorDict.Keys.ToList();

        foreach(var type in keyList)
        {
            investorDict[type] = PlayerData.Instance.GetInvestor(type).count;
        }
    }

    private void LoadInvestors()
    {
        // Types already present are skipped, so calling this again only adds buttons for new
        // types.
        foreach (InvestorType type in System.Enum.GetValues(typeof(InvestorType)))
        {
            if (!investorDict.ContainsKey(type))
            {
                investorDict.Add(type, PlayerData.Instance.GetInvestor(type).count);
                AddButton(PlayerData.Instance.GetInvestor(type));
            }
        }
    }


    private void AddButton(Investor investor)
    {
        buttonOffset = investorButtonPrefab.GetComponent<RectTransform>().rect.height * 0.15f;

        GameObject newButton = Instantiate(investorButtonPrefab, content);

        Vector3 newLocation = newButton.GetComponent<RectTransform>().anchoredPosition;

        // Each button moves down by gap plus height times the number already listed: with height
        // 100 and gap 15, the third button moves 230 below the prefab's anchored position.
        newLocation.y -= (buttonOffset * investorButtons.Count + (newButton.GetComponent<RectTransform>().rect.height * investorButtons.Count));

        newButton.GetComponent<RectTransform>().anchoredPosition = newLocation;

        investorButtons.Add(newButton);

        float buttonHeight = newButton.GetComponent<RectTransform>().rect.height;
        Vector2 contentSize = content.sizeDelta;
        // Content height covers every button plus the gaps between them: three buttons of 100 with
        // gap 15 give 330.
        contentSize.y = (buttonHeight * investorButtons.Count) + buttonOffset * (investorButtons.Count - 1);
        content.sizeDelta = contentSize;

        InvestorsPanelButton button = newButton.GetComponent<InvestorsPanelButton>();

        button.SetInvestor(investor.type);
        button.SetInvestorPanel(this);
    }
    
}
