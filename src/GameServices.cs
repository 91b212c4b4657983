/*
 * Base game-services component whose virtual members do nothing or return false, ready for
 * platform subclasses to override. Create loads leaderboard definitions from the
 * "GameServices/Leaderboards" config array into leaderBoardList.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class PluginInterface
{
	public class GameServices : MonoBehaviour
	{
        /// <summary>
        /// Calls to LoadLeaderboards append to this list, so each extra call adds every entry
        /// again.
        /// </summary>
        public List<AVLeaderboardID> leaderBoardList = new List<AVLeaderboardID>();

		public void Create()
		{
			LoadLeaderboards();
		}

		public virtual void OnStart()
		{
			
		}

		public virtual void SignIn()
		{

		}

		public virtual void SignOut()
		{
			
		}

		public virtual bool IsSignedIn()
		{
			
			// The base always reports that no one is signed in.
			return false;
		}

		public virtual void IncrementAchievement(AVAchievementID id, int value)
		{
			
		}
		
		public virtual bool UnlockAchievement(AVAchievementID id)
		{
			return false;
		}

		public virtual void ShowAchievements()
		{
			
		}
		
		public virtual void ShowLeaderboard(AVLeaderboardID id)
		{
			
		}

		public virtual void UpdateLeaderboard(AVLeaderboardID id, float score)
		{
			
		}

		public virtual void ShowLeaderboards()
		{
			
		}

        public void LoadLeaderboards()
        {
            var leaderboards = PluginInterface.GetArray("GameServices/Leaderboards");

            // Each child has its Name, AndroidID, iOSID and AmazonID read with a string cast.
            foreach(var leaderboard in leaderboards.Children())
            {
                var name = (string)leaderboard["Name"];
                var androidID = (string)leaderboard["AndroidID"];
                var iOSID = (string)leaderboard["iOSID"];
                var amazonID = (string)leaderboard["AmazonID"];
                leaderBoardList.Add(new AVLeaderboardID { Name = name, AndroidID = androidID, iOSID = iOSID, AmazonID = amazonID });
            }
        }
	}
}
