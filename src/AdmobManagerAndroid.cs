/*
 * Android AdMob wrapper that forwards banner and interstitial calls to a native manager singleton
 * fetched in Awake. Its show, hide and temporary-hide overrides test bannerShown and
 * temporarilyHideBanner first. As a result, the per-frame calls from the base Update reach native
 * code only when the banner's state changes.
 */
using UnityEngine;

public partial class PluginInterface
{
	public class AdMobAndroid : AdMob
	{
		private AndroidJavaObject adMobJava;

		void  Awake()
		{
			Debug.Log("AV admob awake");
			AndroidJavaClass unityPlayer =
					new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");

			AndroidJavaClass adMobManagerClass =
					new AndroidJavaClass ("com.torriro.unityplugins.admob.AdMobManager");
			adMobJava = adMobManagerClass.CallStatic<AndroidJavaObject>("getInstance", currentActivity);
		}
	
		public override void SetConsent ()
		{
			adMobJava.Call("setConsent", PluginInterface.AdmobConsentInstance.Consent);
		}

        public override void SetBannerConfiguration(AVAdPositionConfiguration config)
        {
            adMobJava.Call("setBannerAdConfiguration", (int)config);
        }

		public override void SetApplicationID (string key)
		{
			adMobJava.Call("setApplicationID", key);
		}

		public override void CreateBanner (string key)
		{
			// Initializes the banner with the smart banner size alongside the key.
			adMobJava.Call("setBannerKeyAndInitialize", key, "SMART_BANNER");
		}

		public override void CreateInterstitial (string key)
		{
			adMobJava.Call("setInterstitialKeyAndInitialize", key);
		}

        public override void ShowInterstitial()
        {
            // Offline, a house ad is shown instead of asking the native side.
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                adMobJava.Call("showInterstitial");
            }
            else
            {
                PopUps.PopUpManager.Instance.DisplayHouseAd();
            }
        }

	    public override void ShowBanner()
	    {
	        // Acts only when the banner is off or temporarily hidden. The consent check is
	        // repeated because the native call below runs even when base.ShowBanner returns early.
	        if (!bannerShown || temporarilyHideBanner)
	        {
				if(!PluginInterface.AdmobConsentInstance.DoesHaveConsent)
				{
					return;
				}
				base.ShowBanner();
	            adMobJava.Call("showBanner");
	            Debug.Log("Android: SHOW BANNER");
	        }
	    }

	    public override bool IsBannerShowing
	    {
	        get
	        {
	            bool retValue = adMobJava.Call<bool>("isBannerShown");
	            // Logs on every read, which includes the five-second resync.
	            Debug.Log("Is banner Shown: " + retValue);
	            return retValue;
	        }
	    }

	    public override void HideBanner()
	    {
	        if (bannerShown)
	        {
	            base.HideBanner();
	            adMobJava.Call("hideBanner");
            }
        }

	    public override void TemporarilyHideBanner()
	    {
	        if (bannerShown && !temporarilyHideBanner)
	        {
	            // Leaves bannerShown true, so ShowBanner's temporarilyHideBanner test brings the
	            // banner back.
	            temporarilyHideBanner = true;
	            adMobJava.Call("hideBanner");
                Debug.Log("Android: TEMPORARILY BANNER");
            }
        }

	    public override float GetBannerHeight()
	    {
            if (!bannerShown) { return 0; }
           
	        // Any exception from the native call is reported as a height of zero.
	        try
	        {
	            int height = adMobJava.Call<int>("getBannerHeight");
	            Debug.Log("height of ad is: " + (float)height);
	            return height;
	        }
	        catch(System.Exception)
	        {
	            return 0;
	        }
	    }
	}
}
