/*
 * Android notification and store helper backed by a native singleton fetched in Awake.
 * Notifications are scheduled with a Unix time in seconds. Each goes under either a caller's index
 * or a running counter, which CancelNotifications resets to zero.
 */
using UnityEngine;
using System;

public partial class PluginInterface
{
	public class NativeManagerAndroid : NativeManager
	{
		
		private AndroidJavaObject nativeManager;
		int notificationCount = 0;
		
		void Awake()
		{
			Debug.Log("AV game services awake");
			AndroidJavaClass unityPlayer =
					new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
			
			AndroidJavaClass notificationManagerClass =
					new AndroidJavaClass ("com.torriro.unityplugins.notifications.NotificationManager");
			nativeManager = notificationManagerClass.CallStatic<AndroidJavaObject>("getInstance", currentActivity);
		}
		
		public override void CancelNotifications()
		{
			notificationCount = 0;
			nativeManager.Call("clearNotifications");
		}
		
		public override void SetNotification(DateTime when, string title, string contents, int index, NotificationType type)
		{
            Debug.Log("Start Notification code");
			// Times less than a minute ahead, or already past, are dropped silently.
			if (when.CompareTo(DateTime.Now.AddMinutes(1)) > 0)
			{
                Debug.Log("Call Native Notification code");
                // The time goes over as decimal text, so a moment 100 seconds after the Unix epoch
                // is sent as "100".
                nativeManager.Call("startNotification", "" + (int)GetTime(when), title, contents, index, (int)type);
			}
		}

        public override void SetNotification(DateTime when, string title, string contents, NotificationType type)
        {
            Debug.Log("Start Notification code");
            if (when.CompareTo(DateTime.Now.AddMinutes(1)) > 0)
            {
                Debug.Log("Call Native Notification code");
                nativeManager.Call("startNotification", "" + (int)GetTime(when), title, contents, notificationCount, (int)type);
                // The counter advances only when a notification was actually sent, so skipped
                // times use up no index.
                ++notificationCount;
            }
        }
		
		private double GetTime(DateTime when)
		{
			// Converts to UTC before subtracting the epoch, so a local or unspecified-kind time
			// gives the same result as its UTC equivalent.
			return (when.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

        public override void OpenStoreToRate()
        {
            nativeManager.Call("openStoreToRate");
        }

        public override void OpenStoreToApp(string appLink)
        {
            nativeManager.Call("openStoreToApp", appLink);
        }

        public override int FromNotification()
        {
            return nativeManager.Call<int>("fromNotification");
        }
	}
}
