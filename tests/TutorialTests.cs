/*
 * Plays the tutorial the way a player would and checks, at each phase, the phase stored on the
 * player, which single panel is shown and the analytics log line for each advance. Buy first gives
 * exactly the cost of that many rooms at that multiplier. It then taps the shop's buy button, on
 * the open panel once a room is owned and on the closed one before that. The second test shows
 * that during a tutorial phase the back key, taps on a shop and the welcome-back pop-up are held
 * back. It also shows the pop-up appearing once the tutorial is finished.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class TutorialTests : GameTest
    {
        private static Tutorial[] Panels { get { return Field<Tutorial[]>(UnityEngine.Object.FindObjectsOfType<TutorialManager>()[0], "tutorials"); } }

        // with money for exactly that many at that multiplier, the shop's buy button
        private static void Buy(RoomType type, CostMulti multi)
        {
            GiveMoney(CostGenerator.Instance.GenerateCost(multi, Player.GetRoomGameData(type), Player.GetRoomPlayerData(type)));
            Tap(ButtonOf(Field<RoomUIPanel>(RoomOf(type), Player.GetRoomPlayerData(type).roomsOwned > 0 ? "openRoomUI" : "closedRoomUI"), "buyButton"));
        }

        [Fact]
        public void ANewGameWalksThroughEveryPhaseAndLogsEachChange()
        {
            StartGame();
            var panels = Panels;
            var buyCount = UnityEngine.Object.FindObjectsOfType<BuyCountButton>()[0];
            // Phases are walked in enum order, and panels[(int)phase] relies on the panels array
            // following the same order.
            for (var phase = TutorialPhase.GamePlayTutorial; phase < TutorialPhase.Finished; phase++)
            {
                Frames(1);
                Assert.Equal(phase, Player.TutorialPhase);
                Assert.Equal(new[] { phase.ToString() }, panels.Where(p => p.gameObject.activeSelf).Select(p => p.name));
                if (phase == TutorialPhase.BuyMultipleShops)
                {
                    // One apartment leaves the phase in place with the counter at 1/10. Tapping
                    // the buy count button switches to ten at a time, and ten more end the phase,
                    // for 1 + 10 = 11 apartments.
                    Buy(RoomType.Apartment, CostMulti.OneTimes);
                    Assert.Equal(phase, Player.TutorialPhase);
                    Assert.Equal("1/10", Field<TMPro.TextMeshProUGUI>(panels[(int)phase], "countText").text);
                    Tap(buyCount);
                    Buy(RoomType.Apartment, CostMulti.TenTimes);
                }
                else if (phase == TutorialPhase.BuySecondShop)
                {
                    Buy(RoomType.Cafe, CostMulti.OneTimes);
                }
                else
                {
                    // Every other panel needs two taps on its button, ten frames apart, because
                    // the first tap does not advance the phase.
                    var next = Field<Button>(panels[(int)phase], "OnClickButton");
                    Tap(next);
                    Assert.Equal(phase, Player.TutorialPhase);
                    if (phase == TutorialPhase.BuyCycleMultiplier)
                        Assert.Equal(CostMulti.HundredTimes, Player.costMulti);
                    Frames(10);
                    Tap(next);
                }
                Assert.Equal(phase + 1, Player.TutorialPhase);
                Assert.Contains("logEvent(Tutorial, Changed to Phase: " + (phase + 1) + ",", Log);
            }
            Assert.Equal(11, Player.GetRoomPlayerData(RoomType.Apartment).roomsOwned);
            Assert.Equal(1, Player.GetRoomPlayerData(RoomType.Cafe).roomsOwned);
            Assert.Equal(CostMulti.Max, Player.costMulti);
            Frames(1);
            Assert.DoesNotContain(panels, p => p.gameObject.activeSelf);
            Assert.False(TutorialManager.IsTutorialOn);
        }

        // a cafe with a manager, its last profit ten minutes ago, as the app comes back
        private static void ComeBackAfterTenMinutes()
        {
            Host.Pause(true);
            // Both the save's last-on time and the cafe's last-opened time move back, so resuming
            // from the pause sees ten minutes away.
            Save.timeLastOn = DateTime.Now.AddMinutes(-10);
            RoomOf(RoomType.Cafe).RoomSaveData.dateTimeLastOpened = DateTime.Now.AddMinutes(-10);
            Host.Pause(false);
            Frames(5);
        }

        [Fact]
        public void WhileATutorialShowsEscapeShopTapsAndTheWelcomeBackPopUpWait()
        {
            StartGame();
            var cafe = RoomOf(RoomType.Cafe);
            cafe.RoomSaveData.roomsOwned = 1;
            Frames(1);
            Assert.True(TutorialManager.IsTutorialOn);

            Input.PressKey(KeyCode.Escape);
            Frames(5);
            Assert.False(Shown(Field<PopUps.PopUp>(PopUps.PopUpManager.Instance, "QuitGamePrompt")));

            TapWorld(Field<SpriteRenderer>(cafe, "StoreImage").transform);
            Assert.False(cafe.RoomSaveData.open);

            // The manager makes the cafe earn while away, giving the pop-up something to report.
            cafe.RoomSaveData.autoBuy = true;
            var welcomeBack = Field<ProfitSinceAway>(Player, "WelcomeBackPopUp");
            ComeBackAfterTenMinutes();
            Assert.False(Shown(welcomeBack));

            FinishTutorial();
            ComeBackAfterTenMinutes();
            Assert.True(Shown(welcomeBack));
        }
    }
}
