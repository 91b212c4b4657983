/*
 * Drives the research panel through its buttons: starting a line when paid, finishing whether or
 * not the panel is open, hurrying for a cost, and quick-buying the cheapest line. OpenResearch
 * starts a game, finishes the tutorial and taps the second button of the upgrades pop-up, after
 * which buttons are found through the panel's named fields. Time passes through Wait, which moves
 * the saved start of the running research back instead of running frames for that long.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class ResearchTests : GameTest
    {
        /// <summary>
        /// Takes the first research panel found in the scene.
        /// </summary>
        private static ResearchPanel Panel { get { return UnityEngine.Object.FindObjectsOfType<ResearchPanel>()[0]; } }

        private void OpenResearch()
        {
            StartGame();
            FinishTutorial();
            Tap(OpenUpgradesPopUp()[1]);
            Frames(2);
        }

        private static Button StartButton(string line)
        {
            // Each line is a field of the panel, such as marketingLine, and its startButton begins
            // that research.
            return Field<Button>(Field<object>(Panel, line), "startButton");
        }

        // shifts the running research's start into the past, as if that time had gone by
        private static void Wait(double seconds)
        {
            Save.startedResearch = Save.startedResearch.AddSeconds(-seconds);
            Frames(2);
        }

        [Fact]
        public void AResearchStartsWhenPaidAndFinishesAfterItsDuration()
        {
            OpenResearch();
            double cost = new Marketing(0).Cost;
            GiveMoney(cost);
            Frames(1);
            Tap(StartButton("marketingLine"));

            Assert.True(Player.Researching);
            Assert.Equal(ResearchType.Marketing, Player.researchType);
            Assert.Equal(0, Player.Money, 6);
            // Once the research is paid for and running, the panel's cost reads zero.
            Assert.Equal(0, Panel.cost);

            // At 30 seconds the research still runs; 31 more make 61 in total and it ends.
            Wait(30);
            Assert.True(Player.Researching);
            Wait(31);
            Assert.False(Player.Researching);
            // The stored level stays 0 while the multiplier is 1.25 and the notification reads LVL
            // 1, one above the stored value.
            Assert.Equal(0, Player.MarketingLevel);
            Assert.Equal(1.25, Player.MarketingMulti, 6);
            var notifications = Notifications.GameNotificationManager.Instance;
            Assert.Equal("MARKETING", Field<TMPro.TextMeshProUGUI>(notifications, "titleText").text);
            Assert.Equal("LVL 1", Field<TMPro.TextMeshProUGUI>(notifications, "bodyText").text);
        }

        [Fact]
        public void AResearchFinishesWhileThePanelIsClosed()
        {
            OpenResearch();
            GiveMoney(new Utility(0).Cost);
            Frames(1);
            Tap(StartButton("utilityLine"));
            var panel = Panel;
            // All pop-ups are closed and 20 frames pass so the panel is inactive before time moves
            // on.
            PopUps.PopUpManager.Instance.CloseAllPopUps();
            Frames(20);
            Assert.False(panel.gameObject.activeInHierarchy);

            Wait(61);
            Assert.False(Player.Researching);
            Assert.Equal(0, Player.UtilityLevel);
        }

        [Fact]
        public void ARunningResearchCanBeHurriedForItsHurryCost()
        {
            OpenResearch();
            GiveMoney(new Outsourcing(0).Cost);
            Frames(1);
            Tap(StartButton("outsourcingLine"));
            double hurryCost = Panel.HurryCost;
            double fullHurryCost = Research.HurryUpCost(0, new Outsourcing(0).Cost);
            // Just after the start the hurry cost lies within 2 % below Research.HurryUpCost(0,
            // cost) for the same line.
            Assert.InRange(hurryCost, fullHurryCost * 0.98, fullHurryCost);
            // With no money left the hurry button is not interactable.
            Assert.False(Field<Button>(Panel, "hurryButton").interactable);

            // Twice the hurry cost is given, so about one hurry cost, within 1 %, should remain
            // after paying.
            GiveMoney(hurryCost * 2);
            Frames(1);
            Tap(Field<Button>(Panel, "hurryButton"));

            Assert.False(Player.Researching);
            Assert.Equal(0, Player.OutsourcingLevel);
            Assert.Equal(2, Player.OutsourcingMulti, 6);
            Assert.InRange(Player.Money, hurryCost * 0.99, hurryCost * 1.01);
        }

        [Fact]
        public void TheQuickBuyButtonStartsTheCheapestLine()
        {
            OpenResearch();
            // The smallest of the four level-0 costs must be what the panel shows before anything
            // starts.
            double cheapest = Math.Min(Math.Min(new Utility(0).Cost, new Marketing(0).Cost), Math.Min(new Outsourcing(0).Cost, new Synergy(0).Cost));
            Assert.Equal(cheapest, Panel.cost);
            GiveMoney(cheapest);
            Frames(1);
            Tap(Field<Button>(Panel, "quickBuyButton"));
            Assert.True(Player.Researching);
            // Marketing is the cheapest line, so the quick-buy button starts it.
            Assert.Equal(cheapest, new Marketing(0).Cost);
            Assert.Equal(ResearchType.Marketing, Player.researchType);
        }
    }
}
