/*
 * Checks the game-services set-up made at game start: the leaderboards loaded from their keys, in
 * order, and the sign-in call that reaches the plug-in, found in the captured Log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class GameServicesTests : GameTest
    {
        private const string SignIn = "AndroidJavaObject com.torriro.unityplugins.googlegameservices.AVGoogleGameService.signIn()";

        [Fact]
        public void LeaderboardsLoadFromKeysAndSignInGoesToThePlugIn()
        {
            StartGame();
            var leaderboards = PluginInterface.GameServicesInstance.leaderBoardList;
            Assert.Equal(new[] { "Highest Money", "Total Prestige" }, leaderboards.Select(l => l.Name));
            Assert.Equal("placeholder-leaderboard-total-prestige-android", leaderboards[1].AndroidID);
            Assert.Contains(SignIn, Log);
        }

        [Fact]
        public void WithoutNetworkSignInIsNotTried()
        {
            // GameTest's constructor makes the network reachable, so it is taken away here before
            // the start; then the sign-in call must not appear.
            Application.internetReachability = NetworkReachability.NotReachable;
            StartGame();
            Assert.DoesNotContain(SignIn, Log);
        }
    }
}
