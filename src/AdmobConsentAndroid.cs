/*
 * Android consent variant that sends form requests to a native consent manager singleton, created
 * lazily from the current Unity activity and the publisher ID.
 */
using UnityEngine;

public partial class PluginInterface
{
	public class AdMobConsentAndroid : AdMobConsent
	{
		private AndroidJavaObject consentManager;

		public AndroidJavaObject ConsentManager
		{
			get
			{
				if(consentManager == null)
				{
					AndroidJavaClass unityPlayer =
							new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
					AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
					AndroidJavaClass cm =
							new AndroidJavaClass ("com.torriro.unityplugins.consent.ConsentManager");
					consentManager = cm.CallStatic<AndroidJavaObject>("getInstance", currentActivity, PublisherID);
				}
				return consentManager;
			}
		}


		protected override void Start ()
		{
			base.Start ();
            Debug.Log("AV consent awake");

			// Shows the form at once when no choice is stored, instead of waiting five seconds for
			// the base loop; this check ignores the region.
			if(!PlayerPrefs.HasKey(consentPlayerPref))
			{
				ShowConsentForm();
			}
		}

		public override void ShowConsentForm()
		{
			base.ShowConsentForm();
            ConsentManager.Call("updateConsent");
		}
	}
}
