/*
 * Pop-up for the ad-driven profit boost that shows one of three areas: no boost, an extendable
 * boost with its remaining time, or a maxed-out boost with the time until its daily window resets.
 * OnEnable picks the area from PlayerData. OnGUI updates the countdown on every GUI pass and
 * re-picks the area when the boost starts, expires or maxes out. Both buttons play the same
 * ProfitMulti ad.
 */
using PopUps;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DoubleProfitPopUp : PopUp
{
    [Header("NoBonusArea")]
    [SerializeField]
    private GameObject noBonusParent;
    [SerializeField]
    private Button noBonusButton;

    [Header("ExtendBonusArea")]
    [SerializeField]
    private GameObject extendBonusParent;
    [SerializeField]
    private TextMeshProUGUI extendBonusTimeText;
    [SerializeField]
    private Button extendBonusButton;

    [Header("MaxedOutBonusArea")]
    [SerializeField]
    private GameObject maxedOutBonusParent;
    [SerializeField]
    private TextMeshProUGUI maxedOutBonusTimeText;
    
    protected override void Awake()
    {
        base.Awake();
        extendBonusButton.onClick.AddListener(() =>
        {
            VideoAdManager.Instance.PlayAd(VideoAdManager.AdType.ProfitMulti);
        });

        noBonusButton.onClick.AddListener(() =>
        {
            VideoAdManager.Instance.PlayAd(VideoAdManager.AdType.ProfitMulti);
        });
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        RefreshPageChoice();
    }

    /// <summary>
    /// AdBoost is checked first, so the maxed-out flag matters only while a boost is active.
    /// Exactly one area is left visible.
    /// </summary>
    private void RefreshPageChoice()
    {
        if(!PlayerData.Instance.AdBoost)
        {
            noBonusParent.SetActive(true);
            extendBonusParent.SetActive(false);
            maxedOutBonusParent.SetActive(false);
            return;
        }
        if (PlayerData.Instance.AdBoostMaxedOut)
        {
            noBonusParent.SetActive(false);
            extendBonusParent.SetActive(false);
            maxedOutBonusParent.SetActive(true);
        } else
        {
            noBonusParent.SetActive(false);
            extendBonusParent.SetActive(true);
            maxedOutBonusParent.SetActive(false);
        }
    }

    private void RefreshUI()
    {
        // The no-boost area has no countdown, so only a newly started boost (end time still ahead)
        // triggers a switch.
        if(noBonusParent.activeInHierarchy)
        {
            if(PlayerData.Instance.AdBoostEnd > DateTime.Now)
            {
                RefreshPageChoice();
            }
            return;
        }

        if (extendBonusParent.activeInHierarchy)
        {
            // An expired or newly maxed boost re-picks the area instead of showing a negative
            // time.
            if (PlayerData.Instance.AdBoostEnd < DateTime.Now || PlayerData.Instance.AdBoostMaxedOut)
            {
                RefreshPageChoice();
                return;
            }

            double timeleft = PlayerData.Instance.AdBoostEnd.Subtract(DateTime.Now).TotalSeconds;
            extendBonusTimeText.text = (new IcyUtils.TimeConfiguration(timeleft)).TimeToString();
            return;
        }

        if(maxedOutBonusParent.activeInHierarchy)
        {
            // This is the time left until 24 hours after AdBoostDayBegin. A day begun at 09:00
            // shows 3 hours at 06:00 the next morning.
            double timeleft = PlayerData.Instance.AdBoostDayBegin.AddDays(1).Subtract(DateTime.Now).TotalSeconds;

            // Once the window has passed, the area is chosen again from PlayerData.
            if(timeleft < 0)
            {
                RefreshPageChoice();
                return;
            }

            maxedOutBonusTimeText.text = (new IcyUtils.TimeConfiguration(timeleft)).TimeToString();
        }
    }

    /// <summary>
    /// OnGUI can run several times per frame, so the text may be refreshed more than once a frame.
    /// </summary>
    private void OnGUI()
    {
        RefreshUI();
    }

    public void AddToAdBoost()
    {
        PlayerData.Instance.AddToAdBoost();
    }

}
