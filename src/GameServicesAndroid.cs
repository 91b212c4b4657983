/*
 * Android game-services wrapper around a native singleton fetched in Awake. The viewing, unlock
 * and score calls first check the sign-in state. When signed out, they start a sign-in and drop
 * the request, so callers must repeat it once signed in.
 */
using UnityEngine;

public partial class PluginInterface
{
    private class GameServicesAndroid : GameServices
    {
        private AndroidJavaObject gameServicesJava;
       
        void  Awake()
        {
			Debug.Log("AV game services awake");
			AndroidJavaClass unityPlayer =
					new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
			
			AndroidJavaClass gameServiceClass =
					new AndroidJavaClass ("com.torriro.unityplugins.googlegameservices.AVGoogleGameService");
			gameServicesJava = gameServiceClass.CallStatic<AndroidJavaObject>("getInstance", currentActivity);
           
        }

        public override void OnStart()
        {
        }

        
        public override void SignIn()
        {
            Debug.Log("internet reachability: " + Application.internetReachability.ToString());
			// Sign-in is only attempted with a network connection; otherwise nothing happens and
			// nothing is reported back.
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
            	gameServicesJava.Call("signIn");
			}
        }

		public override void IncrementAchievement (AVAchievementID id, int value)
		{
			// Unlike the other achievement and leaderboard calls, this one sends without checking
			// sign-in.
			gameServicesJava.Call("incrementAchievement", id.AndroidID, value);
		}

        /// <summary>
        /// Only logs; the success string is ignored.
        /// </summary>
        void SignInComplete(string success)
        {
            Debug.Log("\n\n\n\n sign in is complete \n\n\n\n");
        }

        public override void SignOut()
        {
            gameServicesJava.Call("signOut");
        }

        public override bool IsSignedIn()
        {
            return gameServicesJava.Call<bool>("isSignedIn");
        }

        public override void ShowAchievements()
        {
            // Signed out means start sign-in and skip this request; the methods below follow the
            // same pattern.
            if(!IsSignedIn())
            {
                SignIn();
                return;
            }
            gameServicesJava.Call ("showAchievements");
        }

        public override void ShowLeaderboards()
        {
            if(!IsSignedIn())
            {
                SignIn();
                return;
            }
            gameServicesJava.Call("showLeaderboards");
        }

        public override void ShowLeaderboard(AVLeaderboardID id)
        {
            if(!IsSignedIn())
            {
                SignIn();
                return;
            }
			gameServicesJava.Call("showLeaderboard", id.AndroidID);
        }

        public override bool  UnlockAchievement(AVAchievementID id)
        {
            if(!IsSignedIn())
            {
                SignIn();
                // False means the unlock was not sent because sign-in had to start; true means the
                // call was made, not that it succeeded.
                return false;
            }
            
            gameServicesJava.Call("unlockAchievement", id.AndroidID);

            return true;
        }

        public override void  UpdateLeaderboard(AVLeaderboardID id, float score)
        {
            if(!IsSignedIn())
            {
                SignIn();
                return;
            }
            
            gameServicesJava.Call("updateLeaderboard", id.AndroidID, score);
        }
    }
}
