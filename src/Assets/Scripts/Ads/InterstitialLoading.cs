/*
 * Each time the loading screen is enabled, it hides the house-ad panel and waits loadingTime
 * seconds of real time. It then shows one advert: the AdColony ad when InsentivisedLoader is set,
 * else AdMob's interstitial if one is ready, else a house ad for houseAdSlot. If there is no house
 * ad, it asks PopUpManager to close the loading screen.
 */
using System.Collections;
using AdColony;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading screen in front of an advert: a rewarded AdColony video, AdMob's interstitial, or else a house ad
/// </summary>
public class InterstitialLoading : MonoBehaviour
{
    public bool InsentivisedLoader;
    public InterstitialAd adColonyAd;

    [SerializeField] private float loadingTime = 0.5f;

    [Header("House Ad")]
    [SerializeField] private string houseAdSlot = "interstitial";
    [SerializeField] private GameObject houseAdPanel;
    [SerializeField] private RawImage houseAdImage;
    [SerializeField] private Button houseAdButton;
    [SerializeField] private Button closeButton;

    private PluginInterface.AVHouseAd houseAd;

    private void Awake()
    {
        // The lambda reads houseAd at click time, so it opens the link of whichever ad
        // DisplayHouseAd set last.
        houseAdButton.onClick.AddListener(() => Application.OpenURL(houseAd.adURL));
        closeButton.onClick.AddListener(() => PopUps.PopUpManager.Instance.TurnOffLoading());
    }

    private void OnEnable()
    {
        houseAdPanel.SetActive(false);
        StartCoroutine(ShowAdvert());
    }

    private IEnumerator ShowAdvert()
    {
        // This waits in unscaled time, so a Time.timeScale of 0 does not hold the advert back.
        yield return new WaitForSecondsRealtime(loadingTime);

        if (InsentivisedLoader)
        {
            Ads.ShowAd(adColonyAd);
        }
        else if (PluginInterface.AdmobInstance.IsInterstitialReady())
        {
            PluginInterface.AdmobInstance.ShowInterstitial();
        }
        else
        {
            DisplayHouseAd();
        }
    }

    public void DisplayHouseAd()
    {
        // GetAdvertAtSlot is tried only when GetAdFromSlot returns null.
        houseAd = PluginInterface.HouseAdInstance.GetAdFromSlot(houseAdSlot) ?? PluginInterface.HouseAdInstance.GetAdvertAtSlot(houseAdSlot);
        if (houseAd == null)
        {
            PopUps.PopUpManager.Instance.TurnOffLoading();
            return;
        }

        houseAdImage.texture = houseAd.image;
        houseAdPanel.SetActive(true);
    }
}
