/*
 * Taps the debug cheat buttons of a started game with the tutorial finished and checks what they
 * do to the player's data. Money, gems and the reset are read from PlayerData; the spawn cheats
 * are checked by the objects and pop-ups they bring and by the player's counters.
 */
using System.Linq;
using RandomEvents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class CheatsTests : GameTest
    {
        /// <summary>
        /// Finds the one Cheats object and, among its children, the one Button of that name; Single
        /// throws on none or several, so a renamed or duplicated button fails the test.
        /// </summary>
        private static void Cheat(string name)
        {
            Tap(Object.FindObjectsOfType<Cheats>().Single().GetComponentsInChildren<Button>().Single(b => b.name == name));
        }

        [Fact]
        public void TheMoneyAndGemCheatsPayAndResetStartsANewGame()
        {
            StartGame();
            FinishTutorial();
            GiveMoney(100);
            // 100 doubled gives 200.
            Cheat("DoubleMoney");
            Assert.Equal(200, Player.Money);
            Cheat("GetGems");
            Assert.Equal(50, Player.Gems);
            Cheat("MaxMoney");
            Assert.Equal(double.MaxValue, Player.Money);

            // ResetSave replaces the player data; after two frames money, gems and the tutorial
            // phase are as at a first start, the save holds 10 rooms and the tutorial is on.
            var old = Player;
            Cheat("ResetSave");
            Frames(2);
            Assert.NotSame(old, Player);
            Assert.Equal(0, Player.Money);
            Assert.Equal(0, Player.Gems);
            Assert.Equal(TutorialPhase.GamePlayTutorial, Player.TutorialPhase);
            Assert.Equal(10, Save.rooms.Count);
            Assert.True(TutorialManager.IsTutorialOn);
        }

        [Fact]
        public void TheSpawnCheatsBringAFlyerOrBalloonsANewsEventAndASpeechBubble()
        {
            StartGame();
            FinishTutorial();
            // The cafe is owned before the restart, so the game starts again from a save that has
            // it.
            Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned = 1;
            Restart();

            Cheat("SpawnFlyer");
            // Either a flyer or balloons may come, so the two counts are added; the random event
            // counter must then be 1.
            Assert.True(Object.FindObjectsOfType<FlyingRandomEvent>().Length + Object.FindObjectsOfType<BalloonRandomEvent>().Length > 0);
            Assert.Equal(1, Player.RandomEventCount);

            Cheat("SpawnNews");
            Frames(5);
            // The news pop-up is read from a private field of RandomEventManager; after five
            // frames it must be shown and the counter back at 0.
            Assert.True(Shown(Field<RandomEventPopUp>(RandomEventManager.Instance, "newsPopUp")));
            Assert.Equal(0, Player.RandomEventCount);

            Assert.Equal(0, Player.SpeechBubbles);
            Cheat("SpawnSpeechBubble");
            Assert.Equal(1, Player.SpeechBubbles);
        }
    }
}
