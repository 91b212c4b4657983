/*
 * Manages AdColony rewarded interstitials: it maps each reward name to a configured zone,
 * configures the SDK, keeps the latest loaded ad per zone and pays out the matching reward when
 * the SDK reports one granted. Awake keeps a single instance, fills the zone map and subscribes
 * the SDK callbacks before configuring, so a completed configuration can trigger a request for
 * every zone. PlayAd hands a cached, unexpired ad to the interstitial loader when online.
 * Otherwise it requests a new ad and shows a popup whose button retries PlayAd. Closed or expiring
 * ads are requested again so each zone stays stocked.
 */
using AdColony;

using Newtonsoft.Json;

using PopUps;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using IcyUtils;

public class VideoAdManager : MonoBehaviour
{
    /// <summary>
    /// Each name must match a zone's RewardName, because PlayAd and RequestAd look zones up by the
    /// enum's ToString(), and AdvertReward compares incoming reward names the same way.
    /// </summary>
    public enum AdType
    {
        ProfitMulti, MoneyDoubler, TimeBoost, FreeGem, PrestigeBoost

    }

    [SerializeField]
    private string appId;
    [SerializeField]
    private Zone[] androidIds;
    [SerializeField]
    private Zone[] IOSIds;

    /// <summary>
    /// Latest loaded ad per zone identifier, replaced whenever the SDK delivers a new one for that
    /// zone.
    /// </summary>
    private Dictionary<string, InterstitialAd> _ads = new Dictionary<string, InterstitialAd>();
    private AppOptions appOptions = new AppOptions();
    /// <summary>
    /// Keyed by RewardName; a duplicate name in the inspector array makes Dictionary.Add throw
    /// during Awake.
    /// </summary>
    private Dictionary<string, Zone> zoneIds = new Dictionary<string, Zone>();
    private AdOptions adOptions = new AdOptions();

    private static VideoAdManager instance;
    public static VideoAdManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Set only by the configuration-complete callback; while it is false, RequestAds falls back to
    /// configuring again.
    /// </summary>
    private bool configured;

    [Header("PopUp For No Video")]
    [SerializeField]
    private NoVideoAdPopUp failedToRecievePopUp;
    [SerializeField]
    private DailyTimeWarpPopUp dailyTimeWarpPopUp;

    [SerializeField]
    private ProfitSinceAway profitSinceAway;

    [SerializeField]
    private InterstitialLoading interstitialLoader;

    /// <summary>
    /// Callbacks
    /// </summary>
    UnityEvent doubleMoneyRewardCallBack = new UnityEvent();

    UnityEvent timeBoostRewardCallBack = new UnityEvent();

    UnityEvent gemRewardCallback = new UnityEvent();

    UnityEvent prestigeBoostRewardCallBack = new UnityEvent();

    /// <summary>
    /// Each setter replaces the event rather than adding to it, so only the most recently
    /// registered action runs for that reward.
    /// </summary>
    public void DoubleMoneyCallback(UnityAction action)
    {
        doubleMoneyRewardCallBack = new UnityEvent();
        doubleMoneyRewardCallBack.AddListener(action);
    }

    /// <summary>
    /// Runs the current time-boost listener directly, outside the ad reward path.
    /// </summary>
    public void InvokeTimeBoostCallBack()
    {
        timeBoostRewardCallBack.Invoke();
    }

    public void TimeBoostCallBack(UnityAction action)
    {
        timeBoostRewardCallBack = new UnityEvent();
        timeBoostRewardCallBack.AddListener(action);
    }

    public void GemRewardCallback(UnityAction action)
    {
        gemRewardCallback = new UnityEvent();
        gemRewardCallback.AddListener(action);
    }

    public void PrestigeBoostRewardCallBack(UnityAction action)
    {
        prestigeBoostRewardCallBack = new UnityEvent();
        prestigeBoostRewardCallBack.AddListener(action);
    }

    /// <summary>
    /// Grants the daily 30-minute warp if it is available, otherwise the hour warp, and closes the
    /// popup either way; when neither is available, no time is added.
    /// </summary>
    private void TimeWarpInvoke()
    {
        Debug.Log(string.Empty);
        Debug.Log("TIME WARP INVOKED!");

        if(PlayerData.Instance.CanGetDaily30MinTimeWarp)
        {
            PlayerData.Instance.TimeBoost(30);
            PlayerData.Instance.RetrievedDaily30MinTimeWarp();
            Debug.Log("30 MIN INVOKE!");
        }

        else if(PlayerData.Instance.CanGetDailyHourTimeWarp)
        {
            PlayerData.Instance.TimeBoost(60);
            PlayerData.Instance.RetrievedDailyHourTimeWarp();
            Debug.Log("1 HOUR INVOKE!");
        }

        dailyTimeWarpPopUp.SetActive(false);

    }

    /// <summary>
    /// Shows the away-profit panel if it is hidden, then doubles its profits.
    /// </summary>
    private void DoubleMoneyInvoke()
    {
        if(!profitSinceAway.gameObject.activeInHierarchy)
        {
            profitSinceAway.SetActive(true);
        }
        profitSinceAway.DoubleProfits();
    }

    private void Awake()
    {
        Debug.Log("video ad manager STARTED");
        // A later copy destroys its own GameObject and skips setup, so the zones and callbacks are
        // set up only by the first instance.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
     
        SetUpAdColony();
    }

    private void SetUpAdColony()
    {
        var zones = androidIds;

        appId = "YOUR_ADCOLONY_APP_ID";


        foreach(Zone z in zones)
        {
            Debug.Log("adding zone: " + z.RewardName);
            zoneIds.Add(z.RewardName, z);
        }

        // Callbacks are subscribed before Configure so the configuration-complete handler is
        // already in place when the SDK reports back.
        RegisterForAdsCallbacks();
        ConfigureAds();



    }

    private void RegisterForAdsCallbacks()
    {
        TimeBoostCallBack(TimeWarpInvoke);
        DoubleMoneyCallback(DoubleMoneyInvoke);

        
        Ads.OnRequestInterstitial += (InterstitialAd ad) =>
        {
            Debug.Log("on request interstitial: " + ad.Id);
            Debug.Log("zone id: " + ad.ZoneId);
            Debug.Log("expired : " + ad.Expired);

            // Keeps only the newest ad per zone, overwriting any earlier one.
            if (_ads.ContainsKey(ad.ZoneId))
            {
                _ads[ad.ZoneId] = ad;
            }

            else
            {
                _ads.Add(ad.ZoneId, ad);
            }

        };

        Ads.OnRequestInterstitialFailedWithZone += (String args) =>
        {
            Debug.Log("Request interstial failed with zone: " + args);
        };

        Ads.OnRequestInterstitialFailed += () =>
        {
            Debug.Log("ADColony Request FAILED");
        };


        Ads.OnClosed += (InterstitialAd ad) =>
        {
            // Resumes audio and hides the loading overlay, then loads the next ad for the same
            // zone so a later PlayAd finds one cached.
            AudioListener.pause = false;
            PopUpManager.Instance.TurnOffLoading();
            Ads.RequestInterstitialAd(ad.ZoneId, adOptions);
        };

        Ads.OnOpened += (InterstitialAd a) =>
          {
              // Audio is paused during playback and the game is flagged as paused by the ad; the
              // same flag is set when the ad takes the user out of the app.
              AudioListener.pause = true;
              PlayerData.Instance.PausedDueToAd = true;
          };

        Ads.OnLeftApplication += (InterstitialAd a) =>
          {
              PlayerData.Instance.PausedDueToAd = true;
          };

        Ads.OnExpiring += (InterstitialAd ad) =>
          {

              // An expiring ad is replaced at once, and the new ad overwrites its _ads entry when
              // it arrives.
              Ads.RequestInterstitialAd(ad.ZoneId, adOptions);
          };

        Ads.OnRewardGranted += (string zoneId, bool success, string name, int amount) =>
          {
              Debug.Log("REWARD GRANTED : " + success.ToString());
              Debug.Log("Reward granted for : " + name);
              // The instance check keeps a handler belonging to a destroyed manager from granting
              // rewards.
              if (success && instance == this)
              {
                  AdvertReward(name);
              }

          };

        Ads.OnConfigurationCompleted += (List<Zone> zones) =>
          {
              // An empty or missing zone list leaves the manager unconfigured, so the next
              // RequestAds call will try Configure again when online.
              if (zones == null || zones.Count <= 0)
              {
                  configured = false;
                  return;
              }

              configured = true;
              // Requests one ad for every registered zone, not only the zones the SDK returned.
              RequestAds(zoneIds.Select(o => o.Value).ToList());
          };
    }

    /// <summary>
    /// Determines what action to take accroding to the type of advert
    /// </summary>
    /// <param name="type"></param>
    public void AdvertReward(VideoAdManager.AdType type)
    {
        AdvertReward(type.ToString());
    }
    /// <summary>
    /// Reward names arrive from the SDK as strings and are matched against the enum names. An
    /// unknown name grants nothing but still logs the analytics event and closes the no-video
    /// popup.
    /// </summary>
    private void AdvertReward(string type)
    {
        PluginInterface.GoogleAnalyticsInstance.LogEvent("RewardAdvert", "Type: " + type, string.Format("{0:t}", DateTime.Now), 0);

        Debug.Log("advert reward: " + type);
        if (type == VideoAdManager.AdType.MoneyDoubler.ToString())
        {
            Debug.Log("reward granted for doubling money");
            doubleMoneyRewardCallBack.Invoke();
        }

        else if (type == VideoAdManager.AdType.ProfitMulti.ToString())
        {
            Debug.Log("reward granted to multiply profits");
            // ProfitMulti is applied directly rather than through a callback.
            PlayerData.Instance.AddToAdBoost();
        }

        else if (type == VideoAdManager.AdType.TimeBoost.ToString())
        {
            Debug.Log("reward granted to time boost");
            timeBoostRewardCallBack.Invoke();
        }

        else if (type == VideoAdManager.AdType.FreeGem.ToString())
        {
            Debug.Log("reward granted to Free Gem");
            gemRewardCallback.Invoke();
        }

        else if (type == VideoAdManager.AdType.PrestigeBoost.ToString())
        {
            Debug.Log("reward granted to 20% prestige boost");
            prestigeBoostRewardCallBack.Invoke();
        }

        // The no-video popup is deactivated after any reward, even if it was not open.
        failedToRecievePopUp.SetActive(false);
    }

    /// <summary>
    /// Plays the attempts to Play the ad from the advert cache
    /// </summary>
    /// <param name="type"></param>
    public void PlayAd(VideoAdManager.AdType type)
    {
        Debug.Log("attempt to play ad: " + type.ToString());
        // Throws KeyNotFoundException if no zone was registered under this type's name.
        string zoneId = zoneIds[type.ToString()].Identifier;

        // Falls through to a fresh request and the no-video popup when the ad was never loaded, is
        // null or has expired.
        if (_ads.ContainsKey(zoneId))
        {
            if (_ads[zoneId] != null)
            {
                Debug.Log("_ad != null: play ad");
                InterstitialAd ad = _ads[zoneId];
                if (!ad.Expired)
                {
                    // When offline, the cached ad is kept and only the popup is shown, with no new
                    // request.
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {

                        interstitialLoader.InsentivisedLoader = true;
                        interstitialLoader.adColonyAd = ad;
                        interstitialLoader.gameObject.SetActive(true);
                        return;
                    }

                    else
                    {
                        SetUpNoVideoPopUp(type);
                        Debug.Log("no internet");
                        return;
                    }
                }
                Debug.Log("ad is expired");
            }

            else
            {
                Debug.Log("ad is null");
            }
        }

        else
        {
            Debug.Log("ad has never been requested: " + type.ToString());
        }

        RequestAd(type);
        SetUpNoVideoPopUp(type);
    }

    /// <summary>
    /// The popup's retry button calls PlayAd again with the same type, so a retry after the ad has
    /// loaded plays it.
    /// </summary>
    private void SetUpNoVideoPopUp(VideoAdManager.AdType type)
    {
        // Pop up message of no video displaying
        failedToRecievePopUp.SetVideoDelegate(() =>
          {
              PlayAd(type);
          });

        failedToRecievePopUp.SetActive(true);
    }

    /// <summary>
    /// Request the AD
    /// </summary>
    /// <param name="type"></param>
    public void RequestAd(VideoAdManager.AdType type)
    {
        string zoneId = zoneIds[type.ToString()].Identifier;
        Debug.Log("requesting ad with id: " + zoneId);
 
        Ads.RequestInterstitialAd(zoneId, adOptions);
    }

    /// <summary>
    /// Requests ads only after configuration has succeeded. Otherwise, when online, it configures
    /// again, and the completion callback then calls this method for all zones.
    /// </summary>
    public void RequestAds(List<Zone> zones)
    {
        if (configured)
        {
            Debug.Log("Start requesting zones on awake");
            // calls the request for each ad (assigned to each zone)

            foreach (Zone zone in zones)
            {
                Debug.Log("requesting zone: " + zone.Identifier);
                Ads.RequestInterstitialAd(zone.Identifier, adOptions);
            }
        }

        else if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            ConfigureAds();
        }
    }

    public void ConfigureAds()
    {
        appOptions.AdOrientation = AdOrientationType.AdColonyOrientationPortrait;
        appOptions.TestModeEnabled = false;
        // GDPR is marked as required unless Consent compares equal to true.
        appOptions.GdprRequired = PluginInterface.AdmobConsentInstance.Consent == true ? false : true;

        string[] _zoneIds = (from o in zoneIds select o.Value.Identifier).ToArray();

        foreach (String s in _zoneIds)
        {
            Debug.Log("configuring zone: " + s);
        }

        Ads.Configure(appId, appOptions, _zoneIds);
    }

    void OnDestroy()
    {
        // Clears the static reference only if this object holds it, so a destroyed copy does not
        // unset the live instance.
        if (instance == this)
            instance = null;
    }

}
