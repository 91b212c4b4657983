/*
 * Tests the prestige panel's claim flows. OpenPrestige adds round money, taps the prestige button
 * and returns the panel. Each test then walks through the claim, warnings and final panel by their
 * private buttons, checking prestige, money and rooms afterwards.
 */
using PopUps;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class PrestigeTests : GameTest
    {
        private PrestigePanel OpenPrestige(double moneyThisRound)
        {
            StartGame();
            FinishTutorial();
            // Adds this round's money, which decides the prestige gain shown on the panel.
            Player.UpdateMoney(moneyThisRound);
            Tap(Named("PrestigeButton"));
            Frames(5);
            return Object.FindObjectsOfType<PrestigePanel>()[0];
        }

        private static PrestigeFinalPanel FinalPanel(PrestigePanel panel)
        {
            return Field<PrestigeFinalPanel>(panel, "prestigePopUp");
        }

        [Fact]
        public void ClaimingResetsTheRoundAndKeepsTheAllTimeMoney()
        {
            var panel = OpenPrestige(1.1e22);
            Assert.EndsWith("name=\"Prestige\">0", Field<TMPro.TextMeshProUGUI>(Field<MoneyText>(panel, "currentPrestigeText"), "value").text);
            // 1.1e22 of round money from 0 current prestige shows a gain of 101.
            Assert.EndsWith("name=\"Prestige\">101", Field<TMPro.TextMeshProUGUI>(Field<MoneyText>(panel, "prestigeGainedText"), "value").text);
            // Rooms are set here only so the test can see the reset clear them.
            Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned = 50;

            Tap(Field<Button>(panel, "claimButton"));
            var final = FinalPanel(panel);
            Assert.True(Shown(final));
            // The free choice leads to the reset pop-up, whose button performs the reset.
            Tap(Child(final, "Free"));
            var resetPopUp = Field<ExtraPrestigePopUp>(final, "resetWithBonusPopUp");
            Assert.True(Shown(resetPopUp));
            Tap(Field<Button>(resetPopUp, "prestigeButton"));
            Frames(3);

            // Compared to six decimal places with SaveData's own prestige formula.
            Assert.Equal(SaveData.Prestige(1.1e22), Player.Prestige, 6);
            Assert.Equal(0, Player.Money);
            Assert.Equal(0, Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned);
            // All-time money survives the reset, unlike this round's money and rooms.
            Assert.Equal(1.1e22, Save.AllTimeMoney);
            Assert.Contains("logEvent(Prestige", Log);
        }

        [Fact]
        public void ASmallGainIsWarnedAboutTwiceBeforeTheReset()
        {
            // 1e15 of round money is a small gain, so a warning opens before the final panel.
            var panel = OpenPrestige(1e15);
            Tap(Field<Button>(panel, "claimButton"));
            var smallGain = Field<PopUp>(panel, "warningPopUp");
            Assert.True(Shown(smallGain));
            Assert.False(Shown(FinalPanel(panel)));

            Tap(Child(smallGain, "Yes"));
            Tap(Child(FinalPanel(panel), "Free"));
            var warning = Field<PrestigeWarningPopUp>(FinalPanel(panel), "warningPopUp");
            Assert.True(Shown(warning));

            Tap(Field<Button>(warning, "onYesButton"));
            // After both warnings are accepted, the reset pop-up opens.
            Assert.True(Shown(Field<ExtraPrestigePopUp>(FinalPanel(panel), "resetWithBonusPopUp")));
        }

        [Fact]
        public void ClaimingWithGemsKeepsTheRound()
        {
            var panel = OpenPrestige(1.1e22);
            // The 50 gems granted here are all spent, leaving 0.
            Player.GetGems(50);
            Tap(Field<Button>(panel, "claimButton"));
            Tap(Field<Button>(FinalPanel(panel), "SpendGemButton"));
            var confirm = Field<SpendGemsPopUp>(Player, "spendGemsPopUp");
            Assert.True(Shown(confirm));
            Tap(Field<Button>(confirm, "yesGemButton"));

            Assert.Equal(SaveData.Prestige(1.1e22), Player.Prestige, 6);
            // Paying with gems grants the prestige without clearing this round's money.
            Assert.Equal(1.1e22, Player.Money);
            Assert.Equal(0, Player.Gems);
            Assert.False(Player.PrestigeHasIncreased);
        }
    }
}
