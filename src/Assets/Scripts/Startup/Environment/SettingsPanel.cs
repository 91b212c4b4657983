/*
 * Sets up a settings screen: in Awake it shows the app version and wires each button to its
 * action. The actions mute the music or sound-effect mixer group, flip the player's notification
 * flag, open the terms or privacy page, restore purchases, show the ad consent form, or start a
 * support email. BillingInstance and AdmobConsentInstance are reached through the static import of
 * PluginInterface.
 */
using static PluginInterface;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Audio;


using IcyUtils;


public class SettingsPanel : MonoBehaviour
{
    [Header("Version Num")]
    [SerializeField] TextMeshProUGUI versionText;

    [Header("Mute Buttons")]
    [SerializeField] Button muteSound;
    [SerializeField] Button muteMusic;
    [SerializeField] Button notificationToggle;

    [Header("Audio Mixer Groups")]
    [SerializeField] AudioMixerGroup musicGroup;
    [SerializeField] AudioMixerGroup sfxGroup;

    [Header("Standard Buttons")]
    [SerializeField] Button restoreButton;
    [SerializeField] Button contactButton;
    [SerializeField] Button privacyButton;
    [SerializeField] Button termsOfServiceButton;
    [SerializeField] Button AdConsentButton;

    /// <summary>
    /// Recipient that Contact passes to SendEmail.
    /// </summary>
    private string contactEmail = "support@studio.example";

    void Awake()
    {
        
        // Each lambda captures its own mixer group, so one MuteGroup handler serves both mute
        // buttons.
        muteMusic.onClick.AddListener(() => MuteGroup(musicGroup));
        muteSound.onClick.AddListener(() => MuteGroup(sfxGroup));
        // Each tap inverts the flag held on the PlayerData singleton.
        notificationToggle.onClick.AddListener(() => PlayerData.Instance.notificationsToggle = !PlayerData.Instance.notificationsToggle);
        contactButton.onClick.AddListener(Contact);
        privacyButton.onClick.AddListener(Privacy);
        termsOfServiceButton.onClick.AddListener(TermsOfService);
        restoreButton.onClick.AddListener(RestorePurchases);
        AdConsentButton.onClick.AddListener(PersonalisedConsent);

        // For example, a version of "1.2.0" is shown as "V1.2.0".
        versionText.text = "V" + Application.version;
    }

    void TermsOfService()
    {
        Application.OpenURL("https://www.studio.example/tos.php");
    }

    void RestorePurchases()
    {
        BillingInstance.RestorePurchases();
    }

    void PersonalisedConsent()
    {
        AdmobConsentInstance.ShowConsentForm();
    }

    void Contact()
    {
        // A product "Game" at "1.2.0" gives the subject "Game V:1.2.0". The body is prefilled with
        // device details and ends in a blank line.
        string subject = Application.productName + " V:" + Application.version;
        string body = "[OS: " + SystemInfo.operatingSystem + "]\n" + "[Model: " + SystemInfo.deviceModel + "]\n" + "[System: " + SystemInfo.graphicsDeviceVendor + "]\n" + "[GPU: " + SystemInfo.graphicsDeviceName + "]\n\n";
        IcyUtils.Utilities.SendEmail(contactEmail, subject, body);
    }

    void Privacy()
    {
        Application.OpenURL("https://www.studio.example/privacy.php");
    }

    public void MuteGroup(AudioMixerGroup group)
    {
        Debug.Log("attempting to mute group: " + group.name);
        // SoundController.Instance must already exist when a mute button is pressed.
        SoundController.Instance.MuteAudioMixerGroup(group);
    }
}
