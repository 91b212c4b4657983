/*
 * Offers two ways to prestige: a plain reset from the prestige button, or a boosted reset that
 * runs only once the prestige-boost video ad rewards the player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;



public class ExtraPrestigePopUp : PopUps.PopUp
{
    [Header("Extra Prestige PopUp Data")]
    [SerializeField] Button watchAdButton;
    [SerializeField] Button prestigeButton;

    protected override void Awake()
    {
        base.Awake();

        watchAdButton.onClick.AddListener(WatchPrestigeAd);

        // The callback is handed to VideoAdManager in Awake, so the boosted reset runs from the
        // ad's reward path and not from the watch button itself.
        VideoAdManager.Instance.PrestigeBoostRewardCallBack(() =>
        {
            PlayerData.Instance.PrestigeReset(true);
        });

        prestigeButton.onClick.AddListener(() =>
        {
            PlayerData.Instance.PrestigeReset(false);
        });
    }

    protected override void Start()
    {
        base.Start();

    }
    // Update is called once per frame
    protected void Update()
    {

    }

    public void WatchPrestigeAd()
    {
		VideoAdManager.Instance.PlayAd(VideoAdManager.AdType.PrestigeBoost);
    }
}
