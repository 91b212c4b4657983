/*
 * Forwards analytics events, page views and dispatch requests to a native analytics manager
 * singleton. It is created in Awake from the current activity and the Android analytics key in the
 * Keys resource.
 */
using UnityEngine;

public partial class PluginInterface
{
	public class GoogleAnalyticsAndroid : GoogleAnalytics
	{
		
		private AndroidJavaObject googleAnalyticsJava;
		
		void  Awake()
		{
			Debug.Log("AV google analytics awake");
			AndroidJavaClass unityPlayer =
					new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity");
			
			AndroidJavaClass analyticsManagerClass =
					new AndroidJavaClass ("com.torriro.unityplugins.googleanalytics.GoogleAnalyticsManager");
			// Must run before any logging call, since the other methods use googleAnalyticsJava
			// directly.
			googleAnalyticsJava = analyticsManagerClass.CallStatic<AndroidJavaObject>("getInstance", currentActivity, PluginInterface.GetKey("GoogleAnalytics/AndroidAnalyticsKey"));
		}

		public override void LogEvent(string category, string action, string opt_label, long opt_value)
		{
			googleAnalyticsJava.Call ("logEvent", category, action, opt_label, opt_value);
		}
		
		public override void LogPageView(string page)
		{
			googleAnalyticsJava.Call ("logPageView", page);
		}
		
		public override void Dispatch()
		{
			googleAnalyticsJava.Call("dispatch");
		}
	}
}
