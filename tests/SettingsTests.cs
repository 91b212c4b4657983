/*
 * Opens the settings panel by its button and checks the mute switches, which set mixer volumes and
 * survive a restart, and the buttons for the outside pages, mail and the ad-consent form. Those
 * outside calls are checked only in the captured Log text, the consent form by counting how often
 * its call appears there.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class SettingsTests : GameTest
    {
        private static SettingsPanel OpenSettings()
        {
            // Exactly one button named SettingsButton must exist.
            Tap(Object.FindObjectsOfType<Button>().Single(b => b.name == "SettingsButton"));
            Frames(5);
            return Object.FindObjectsOfType<SettingsPanel>().Single();
        }

        private static float Volume(SettingsPanel settings, string group)
        {
            var mixerGroup = Field<AudioMixerGroup>(settings, group);
            float volume;
            // The mixer exposes a parameter named after the group plus "Volume"; if GetFloat
            // cannot find it the test fails.
            Assert.True(mixerGroup.audioMixer.GetFloat(mixerGroup.name + "Volume", out volume));
            return volume;
        }

        private int Count(string text)
        {
            // Escaping makes dots and brackets in the text match literally.
            return Regex.Matches(Log, Regex.Escape(text)).Count;
        }

        [Fact]
        public void MutingSoundAndMusicIsKeptAcrossARestartAndATapUnmutes()
        {
            StartGame();
            var settings = OpenSettings();
            // Unmuted sound sits at 0 and muted at -80.
            Assert.Equal(0, Volume(settings, "sfxGroup"));
            Tap(ButtonOf(settings, "muteSound"));
            Tap(ButtonOf(settings, "muteMusic"));
            Assert.Equal(-80, Volume(settings, "sfxGroup"));
            Assert.Equal(-80, Volume(settings, "musicGroup"));

            Restart();
            // The panel is opened again after the restart and must still show both muted.
            settings = OpenSettings();
            Assert.Equal(-80, Volume(settings, "sfxGroup"));
            Assert.Equal(-80, Volume(settings, "musicGroup"));

            // One tap on the music switch unmutes only the music; sound effects stay muted.
            Tap(ButtonOf(settings, "muteMusic"));
            Assert.Equal(0, Volume(settings, "musicGroup"));
            Assert.False(Player.musicMute);
            Assert.True(Player.sfxMute);
        }

        [Fact]
        public void TheLinksMailAndConsentFormButtonsReachTheirServicesAndTheVersionShows()
        {
            StartGame();
            var settings = OpenSettings();
            Assert.Equal("V1.0", Field<TMPro.TextMeshProUGUI>(settings, "versionText").text);

            Tap(ButtonOf(settings, "contactButton"));
            Assert.Contains("Application.OpenURL: mailto:support@studio.example?subject=", Log);
            Tap(ButtonOf(settings, "privacyButton"));
            Assert.Contains("Application.OpenURL: https://www.studio.example/privacy.php", Log);
            Tap(ButtonOf(settings, "termsOfServiceButton"));
            Assert.Contains("Application.OpenURL: https://www.studio.example/tos.php", Log);

            // Counting before and after makes any earlier consent calls irrelevant.
            int forms = Count("ConsentManager.updateConsent()");
            Tap(ButtonOf(settings, "AdConsentButton"));
            Assert.Equal(forms + 1, Count("ConsentManager.updateConsent()"));
        }
    }
}
