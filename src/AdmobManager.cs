/*
 * Holds the shared banner and interstitial state for the AdMob wrapper and drives it every frame.
 * Update decides whether the banner should be visible from BannerHider, tutorial progress,
 * house-ad availability and the remove-ads purchase. A five-second coroutine resyncs bannerShown
 * from the platform. The virtual methods are no-ops or flag updates that a platform subclass
 * overrides to reach native code. The interstitial callbacks pause and resume audio, and fall back
 * to house ads on failure.
 */
using UnityEngine;
using System.Collections;
using System.Timers;

public partial class PluginInterface
{
	/// <summary>
	/// Positions combine bit flags: bottom-left is 2|4 = 6 and top-center is 1|16 = 17.
	/// </summary>
	public enum AVAdPositionConfiguration
	{
		eAdConfigTop = 1,
		eAdConfigBottom = 2,
		eAdConfigLeft = 4,
		eAdConfigRight = 8,
		eAdConfigCenter = 16,
		eAdConfigBottomLeft = 6,
		eAdConfigBottomRight = 10,
		eAdConfigBottomCenter = 18,
		eAdConfigTopLeft = 5,
		eAdConfigTopRight = 9,
		eAdConfigTopCenter = 17,
	}

	public class AdMob : MonoBehaviour
	{

		public float bannerHeight;

		protected bool bannerShown;
		protected bool temporarilyHideBanner;

	    protected AVAdPositionConfiguration m_BannerConfig = AVAdPositionConfiguration.eAdConfigBottomCenter;
	
		protected int interstitialsClosed = 0;
		protected int interstitialsClosedRequired = 5;
	
		public void Create()
		{
		    // Runs again after every consent change, so the banner is hidden before consent, keys
		    // and position are re-sent through the static AdmobInstance.
		    HideBanner();

		    AdmobInstance.SetConsent();
		    AdmobInstance.SetApplicationID(GetKey("AdMob/AndroidApplicationKey"));
		    AdmobInstance.CreateBanner(GetKey("AdMob/AndroidBannerKey"));
		    AdmobInstance.CreateInterstitial(GetKey("AdMob/AndroidInterstitialKey"));
            AdmobInstance.SetBannerConfiguration(m_BannerConfig);
			
			Debug.Log("Set up for admob creation");
			
		}

        #region VIRTUAL_API

        public virtual void SetApplicationID(string key) { }
        public virtual void CreateBanner(string key) { }

        public virtual void ShowBannerWithConfiguration(AVAdPositionConfiguration config)
        {
            SetBannerConfiguration(config);
            ShowBanner();
        }

        public virtual void SetBannerConfiguration(AVAdPositionConfiguration config)
        {
            m_BannerConfig = config;
        }

        public virtual void ShowBanner()
        {
			// Any stored choice, even a refusal, lets the banner show; without one it stays
			// hidden.
			if(!PluginInterface.AdmobConsentInstance.DoesHaveConsent)
			{
				return;
			}
            bannerShown = true;
            temporarilyHideBanner = false;
        }

        public virtual void HideBanner()
        {
            bannerShown = false;
        }

        public virtual void TemporarilyHideBanner()
        {
            temporarilyHideBanner = true;
        }

	    public float BannerHeight
	    {
	        get
	        {
	            // Reports zero unless at least one house ad is active, whatever height the
	            // platform returns.
	            return PluginInterface.HouseAdInstance.HouseAdsLoaded ? GetBannerHeight() : 0;
	        }
	    }

        public virtual float GetBannerHeight()
        {
            return 0;
        }

        public virtual void CreateInterstitial(string key) { }
        public virtual bool IsInterstitialReady() { return false; }
        public virtual void ShowInterstitial()
        {
            PopUps.PopUpManager.Instance.DisplayHouseAd();
        }

        public virtual void RefreshBanner() { }
        public virtual void SetConsent()
        {
            
        }

        #endregion

        #region INTERNAL_CALLS

        public float adOffset
        {
            // Half the banner height, so a height of 100 gives an offset of 50.
            get { return BannerHeight * 0.5f; }
        }

        public void OnInterstitialFailedToShow(string error)
        {
            Debug.Log("interstitial failed to load: " + error);
            AudioListener.pause = false;
            PopUps.PopUpManager.Instance.DisplayHouseAd();
        }

        public virtual bool IsBannerShowing { get { return false; } }
        public void OnInterstitialOpened()
        {
            AudioListener.pause = true;
            PopUps.PopUpManager.Instance.TurnOffLoading();
        }

        public void OnInterstitialClosed()
        {
            AudioListener.pause = false;
            ++interstitialsClosed;
            // The remove-ads prompt appears on the 1st close, and the threshold doubles each time.
            // At 10, the 11th close triggers (11 % 10 = 1); at 20, the 21st (21 % 20 = 1); and so
            // on.
            if (interstitialsClosed % interstitialsClosedRequired == 1)
            {
                interstitialsClosedRequired *= 2;
                Debug.Log("interstitialsClosed");
                PopUps.PopUpManager.Instance.CloseAllPopUps();
                PopUps.PopUpManager.Instance.DisplayRemoveAdsAd();
            }
        }

        public void OnInterstitialFailedToPlay()
        {
            Debug.Log("interstitial failed to play");
            PopUps.PopUpManager.Instance.DisplayHouseAd();
        }

        void Update()
        {
            // A positive hider count wins over every other condition and only hides temporarily,
            // so the banner can return without being rebuilt.
            if (BannerHider.hiderCount > 0)
            {
                TemporarilyHideBanner();
            }
            else if (PlayerData.Instance.TutorialPhase >= TutorialPhase.GamePlayTutorial && PluginInterface.HouseAdInstance.HouseAdsLoaded && !IAPContainer.Instance.IsPurchased(IAPKey.RemoveAds))
            {
                ShowBanner();
            }
            else
            {
                HideBanner();
            }
        }

        void OnEnable()
        {
            StartCoroutine(CheckBannerStatus());
        }

        private IEnumerator CheckBannerStatus()
        {
            // Uses scaled time, so the resync stalls while Time.timeScale is zero.
            yield return new WaitForSeconds(5);
            bannerShown = IsBannerShowing;
            StartCoroutine(CheckBannerStatus());
        }
        #endregion
    }
}
