/*
 * Tests the investors panel, where prestige points buy investor levels. The helper grants points,
 * opens the panel and finds buttons by their private investor type. The tests then tap a single
 * level or Buy All and check the player's remaining points, investor counts and the resulting
 * bonuses.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class InvestorsTests : GameTest
    {
        /// <summary>
        /// Takes the first InvestorsPanel in the scene.
        /// </summary>
        private static InvestorsPanel Panel { get { return Object.FindObjectsOfType<InvestorsPanel>()[0]; } }

        private void OpenInvestors(double prestige)
        {
            StartGame();
            FinishTutorial();
            Player.AddExtraPrestige(prestige);
            // The third button of the upgrades pop-up is the one that opens the investors panel.
            Tap(OpenUpgradesPopUp()[2]);
            Frames(2);
        }

        private static InvestorsPanelButton ButtonFor(InvestorType type)
        {
            // First throws if no button has the requested type.
            return Field<System.Collections.Generic.List<GameObject>>(Panel, "investorButtons")
                .Select(b => b.GetComponent<InvestorsPanelButton>())
                .First(b => Field<InvestorType>(b, "type") == type);
        }

        [Fact]
        public void BuyingAnInvestorLevelWarnsFirstWhenItCostsMuchOfThePoints()
        {
            OpenInvestors(10);
            var warning = Field<InvestorWarning>(Panel, "InvestorWarningPopUp");

            Tap(Field<PressedDownButton>(ButtonFor(InvestorType.Chill_Gates), "button"));
            Assert.True(Shown(warning));
            // The warning blocks the purchase until Yes is tapped.
            Assert.Equal(0, Player.GetInvestor(InvestorType.Chill_Gates).count);

            Tap(Child(warning, "Yes"));
            Assert.Equal(1, Player.GetInvestor(InvestorType.Chill_Gates).count);
            // A first level costs 1 point: 10 points leave 9.
            Assert.Equal(9, Player.Prestige);
            // One Chill_Gates level raises the cafe's rooms-owned bonus to 5.
            Assert.Equal(5, Player.GetRoomPlayerData(RoomType.Cafe).RoomsOwnedBonus);

            // warned once: the next level is bought at once
            Tap(Field<PressedDownButton>(ButtonFor(InvestorType.Quack_Sparrow), "button"));
            Assert.Equal(1, Player.GetInvestor(InvestorType.Quack_Sparrow).count);
            // A first Quack_Sparrow level leaves the Synergy research bonus at 0.
            Assert.Equal(0, Player.ResearchLevelBonus(ResearchType.Synergy));
        }

        [Fact]
        public void BuyAllBuysEveryAffordableLevelCheapestFirst()
        {
            OpenInvestors(11);
            Frames(1);
            // costs in prestige points
            Assert.EndsWith("name=\"Prestige\">10", Field<TMPro.TextMeshProUGUI>(Field<MoneyText>(Panel, "BuyAllText"), "value").text);
            Assert.EndsWith("name=\"Prestige\">1", Field<TMPro.TextMeshProUGUI>(Field<MoneyText>(ButtonFor(InvestorType.Chill_Gates), "investorCost"), "value").text);
            Tap(Field<Button>(Panel, "BuyAllButton"));

            // six first levels at 1, then second levels at 2 while the points last
            Assert.Equal(new[] { 2, 2, 1, 1, 1, 1 }, System.Enum.GetValues(typeof(InvestorType)).Cast<InvestorType>().Select(t => Player.GetInvestor(t).count));
            Assert.Equal(1, Player.Prestige);
            // The multiplier for level 2 of Marc_Iceberg is 4.
            Assert.Equal(4, Investor.InvestorMulti(InvestorType.Marc_Iceberg, 2));
        }
    }
}
