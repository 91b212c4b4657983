/*
 * Covers start-up and the save file: the loading scene giving way to the game scene, saving on
 * focus loss, recovery from an unreadable or incomplete save, and a full run of the built program
 * as its own process. The save is the saveData file under DataPath, read and written with
 * BinarySerializeSave, so tests can inspect or alter it between StartGame and StopGame. Log and
 * the program's output are searched for fixed messages that tell a fresh game from a loaded one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class StartTests : GameTest
    {
        private string SaveFile { get { return Path.Combine(DataPath, "saveData"); } }

        [Fact]
        public void LoadingScreenGivesWayToANewGame()
        {
            SceneManager.LoadScene(0);
            // After one 0.1 frame the loading screen is still up and its text begins with Loading.
            Host.Frame(0.1f);
            Assert.StartsWith("Loading", Field<TMPro.TextMeshProUGUI>(UnityEngine.Object.FindObjectsOfType<StartLoadingScreen>()[0], "loadingText").text);

            // Three frames later scene 1 is active and the loading screen is gone.
            Frames(3);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<StartLoadingScreen>());
            Assert.Equal(10, Save.rooms.Count);
            Assert.Equal(6, Save.investors.Select(i => i.type).Distinct().Count());
            var upgrades = Player.Upgrades;
            Assert.True(upgrades.Count > 20);
            // The upgrades must already be in ascending cost order, as they match their own sorted
            // costs.
            Assert.Equal(upgrades.OrderBy(u => u.upgrade_cost).Select(u => u.upgrade_cost), upgrades.Select(u => u.upgrade_cost));
            // Every upgrade except AutoBuy starts at level 1 or more.
            Assert.All(upgrades.Where(u => u.upgrade_type != UpgradeType.AutoBuy), u => Assert.True(u.level >= 1));
            Assert.Contains(">0", Field<TMPro.TextMeshProUGUI>(TopBar.Instance, "moneyTextMesh").text);
            Assert.Contains(">0", Field<TMPro.TextMeshProUGUI>(TopBar.Instance, "gemTextMesh").text);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void PausingOrLosingFocusSavesAndTheNextStartLoadsIt()
        {
            StartGame();
            GiveMoney(1234);
            // Losing focus writes the save, read back here straight from the file.
            Host.Focus(false);
            Assert.Equal(1234, BinarySerializeSave.Load<SaveData>(SaveFile).money);

            GiveMoney(5678);
            Restart();
            // After Restart the player holds 5678, the amount given last.
            Assert.Equal(5678, Player.Money);
        }

        [Fact]
        public void ASaveThatCannotBeReadStartsANewGame()
        {
            // A file that is not a save leads to a fresh game of 10 rooms and no money, with the
            // reset message logged.
            File.WriteAllText(SaveFile, "not a save");
            StartGame();
            Assert.Equal(10, Save.rooms.Count);
            Assert.Equal(0, Player.Money);
            Assert.Contains("having to reset room data", Log);
        }

        [Fact]
        public void ASaveMissingAShopStartsTheRoundAgainKeepingTheGemsAndOneSetOfInvestors()
        {
            StartGame();
            Player.GetGems(7);
            StopGame();
            var save = BinarySerializeSave.Load<SaveData>(SaveFile);
            // The bank is removed from the saved rooms before starting again.
            save.rooms.Remove(RoomType.Bank);
            BinarySerializeSave.Save(save, SaveFile);

            StartGame();
            Assert.Equal(10, Save.rooms.Count);
            Assert.Equal(7, Player.Gems);
            // Assert.Same with Single demands exactly one Aunt_Arctica entry in the save, and the
            // player returns that very object.
            Assert.Same(Save.investors.Single(i => i.type == InvestorType.Aunt_Arctica), Player.GetInvestor(InvestorType.Aunt_Arctica));
        }

        [Fact]
        public void TheProgramStartsPrintsTheScreenAndItsNextRunLoadsTheSave()
        {
            // With no save the first run resets the rooms and prints the screen's paths and texts;
            // the second run loads the save it left.
            string first = RunProgram();
            Assert.Contains("having to reset room data", first);
            Assert.Contains("Canvas/TopBar/", first);
            Assert.Contains("Canvas/RoomUI/Apartment/Closed/roomName: APARTMENT", first);
            Assert.DoesNotContain("Exception", first);

            string second = RunProgram();
            Assert.DoesNotContain("having to reset room data", second);
            Assert.Contains("done loading game data!", second);
        }

        private string RunProgram()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EmpirePenguins.exe");
            // The built program runs under mono with 1.5 and the data path as arguments, each path
            // quoted.
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" 1.5 \"" + DataPath + "\"")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            using (var process = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps a full output pipe from blocking the
                // child process.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
