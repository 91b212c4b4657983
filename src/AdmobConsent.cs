/*
 * Stores the player's ad-consent choice in PlayerPrefs and keeps asking for one until it is saved.
 * Start launches a loop that waits five real seconds and checks again. While no choice is saved
 * and the player counts as in the EU, it shows the shared consent form if the device is online and
 * no form is already up. SetConsent saves the choice, pushes it into the AdMob singleton, rebuilds
 * its ads and reconfigures video ads. IsInEu saves the region and grants consent outright outside
 * the EU.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public partial class PluginInterface
{
	protected const string PublisherID = "pub-0000000000000000";

	protected const string consentPlayerPref = "AVPrivacyConsent";
	protected const string gdprPlayerPref = "AVGDPR";
	protected const string inEUPlayerPref = "AVInEU";

	public class AdMobConsent : MonoBehaviour
	{
		private bool consentFormShown;

		public bool Consent
		{
			get
			{
				// With nothing stored, consent reads as granted; a stored value counts only when
				// above zero.
				if(PlayerPrefs.HasKey (consentPlayerPref))
				{
					return PlayerPrefs.GetInt(consentPlayerPref) > 0;
				}
				return true;
			}
		}

		/// <summary>
		/// True once any choice is saved, even a refusal; banners and the prompt loop test this,
		/// not Consent.
		/// </summary>
		public bool DoesHaveConsent
		{
			get
			{
				return PlayerPrefs.HasKey(consentPlayerPref);
			}
		}

		public void Create()
		{
			
		}

		public bool ConsentFormShown
		{
			get
			{
				return consentFormShown;
			}
		}

		public virtual void ShowConsentForm()
		{
			consentFormShown = true;
		}

		public virtual void FormClosed()
		{
			consentFormShown = false;
		}

		public bool GDPR
		{
			get
			{
				if(PlayerPrefs.HasKey (gdprPlayerPref))
				{
					return PlayerPrefs.GetInt(gdprPlayerPref) == 1;
				}
                return false;
            }
		}

		protected void IsInEu(string inEU)
		{
			int value = 0;

			if(!int.TryParse(inEU, out value))
			{
				// A region string that is not an integer is treated as EU, so the prompt stays
				// required.
				value = 1; // they are in eu 
            }
			PlayerPrefs.SetInt(inEUPlayerPref, value);

			if(value == 0)
            {
                // They are not in the EU
                SetConsent("1");
            }
        }

		public virtual void SetConsent(string consent)
		{
			Debug.Log("setting consent to : " + consent);
			int value = 0;

			// Unparsable input is stored as 0, which Consent reads as refused.
			if(!int.TryParse(consent, out value))
			{
				value = 0;
			}
            PlayerPrefs.SetInt(consentPlayerPref, value);

            // The value must already be in PlayerPrefs here, because the AdMob side reads it back
            // through Consent.
            PluginInterface.AdmobInstance.SetConsent();
			PluginInterface.AdmobInstance.Create();

		    VideoAdManager.Instance.ConfigureAds();
		}

		private bool inEU
		{
            get
            {
                if (PlayerPrefs.HasKey(inEUPlayerPref))
                {
                    return PlayerPrefs.GetInt(inEUPlayerPref) == 1;
                }
                return true;
            }
        }

		private IEnumerator InternetReachabilityUpdate()
		{
			yield return new WaitForSecondsRealtime(5);
			if(!DoesHaveConsent && inEU)
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					if(!ConsentFormShown)
					{

						PluginInterface.AdmobConsentInstance.ShowConsentForm();
					}
				}
                // The restart sits inside the outer check, so the loop ends for good once a choice
                // is saved or the player is outside the EU.
                StartCoroutine(InternetReachabilityUpdate());
            }
        }

		protected virtual void Start()
		{
			StartCoroutine(InternetReachabilityUpdate());
		}
	}
}
