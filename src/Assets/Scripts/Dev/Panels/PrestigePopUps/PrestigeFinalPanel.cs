/*
 * Final prestige confirmation panel that shows the current prestige, the prestige after reset and
 * the profit-speed multiplier. RefreshUI runs in Awake and on every OnGUI call. Both reset buttons
 * compare PrestigeSpeedIncrease with minimumPrestigeWarning. Above it, they close this panel and
 * go straight on: the free path to resetWithBonusPopUp and the gem path to GemPrestigeResetButton.
 * Otherwise they route through warningPopUp, which runs that same step only when the player says
 * yes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PrestigeFinalPanel : PopUps.PopUp
{

    [Header("Final Prestige Pop Up Data")]
    
    [SerializeField] TextMeshProUGUI ProfitSpeedText;
    [SerializeField] GameObject arrow;
    [SerializeField] TextMeshProUGUI newPrestige;
    [SerializeField] Button SpendGemButton;
    [SerializeField] TextMeshProUGUI currentPrestige;

  
    [Header("Pop Ups for onclick")]
    [SerializeField] float minimumPrestigeWarning;
    [SerializeField] PopUps.PrestigeWarningPopUp warningPopUp;
    [SerializeField] ConsumablesButton GemPrestigeResetButton;
    [SerializeField] PopUps.PopUp resetWithBonusPopUp;


    protected override void Awake()
    {
        base.Awake();
        RefreshUI();
    }
    protected override void Start()
    {
        base.Start();
        

    }

    void RefreshUI()
    {

        double profitSpeedIncrease = IcyUtils.Utilities.FixMassiveDouble(PlayerData.Instance.PrestigeSpeedIncrease);

        // Both branches test the same threshold, so the arrow shows whenever the multiplier is at
        // least 1.15, whatever the prestige: 1.149 hides it and 1.15 shows it.
        bool showIncrease = ((PlayerData.Instance.Prestige > 0 && profitSpeedIncrease >= 1.15)||
                            (PlayerData.Instance.Prestige <= 0 && profitSpeedIncrease >= 1.15))? true : false;
       

        ProfitSpeedText.text = "X " + IcyUtils.Utilities.LargeNum(profitSpeedIncrease, "{0:N2}", "{0:N3}" );


        arrow.SetActive(showIncrease);
		newPrestige.text = "<sprite=\"icon_sprites_atlas\" name=\"Prestige\">" + IcyUtils.Utilities.LargeNum(PlayerData.Instance.PrestigeNextRound);


		// The gem reset is clickable only once PlayerData reports that the prestige has increased.
		SpendGemButton.interactable = PlayerData.Instance.PrestigeHasIncreased;
		currentPrestige.text = "<sprite=\"icon_sprites_atlas\" name=\"Prestige\">" + IcyUtils.Utilities.LargeNum(PlayerData.Instance.Prestige);
    }

    private void OnGUI()
    {
        RefreshUI();
    }

  

    // Update is called once per frame
    void Update()
    {


    }


    public void OnClickFree()
    {
        if (PlayerData.Instance.PrestigeSpeedIncrease > minimumPrestigeWarning)
        {
            SetActive(false);
            resetWithBonusPopUp.SetActive(true);

        }
        else
        {
            SetActive(false);
            // The yes action is set before the warning is shown and replaces any earlier one, so
            // yes here opens the bonus popup.
            warningPopUp.OnYesAction(() =>
            {

                resetWithBonusPopUp.SetActive(true);
            });
            warningPopUp.SetActive(true);


        }

        
    }

    public void OnClickGem()
    {
        if (PlayerData.Instance.PrestigeSpeedIncrease > minimumPrestigeWarning)
        {
            SetActive(false);
            GemPrestigeResetButton.OnClick();

        }
        else
        {
            SetActive(false);
            // Same warning flow as the free path, but yes triggers the gem reset button instead.
            warningPopUp.OnYesAction(() =>
            {

                GemPrestigeResetButton.OnClick();
            });
            warningPopUp.SetActive(true);
        }
    }
}
