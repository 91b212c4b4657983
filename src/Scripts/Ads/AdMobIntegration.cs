using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using IcyUtils;

/// <summary>
/// Creates the plugin instances on Awake and schedules local notifications each time the app
/// pauses. On resume it logs whether the app was opened from a notification, then cancels the
/// notifications that are still pending.
/// </summary>
public class AdMobIntegration : MonoBehaviour
{
    private bool allowEmojis = true;

    private enum localNotificationType
    {
        Daily,
        DailyTimeWarp_A,
        DailyTimeWarp_B,
        BoostExpiring_A,
        BoostExpiring_B,
        ThreeDaysNoReturn_A,
        ThreeDaysNoReturn_B
    }

    private void Start()
    {
        // The open-from-notification check runs 10 seconds after Start, not straight away.
        StartCoroutine(waitWithAction(() => { SendFromNotification(); }));
    }

    private void Awake()
    {
        PluginInterface.GoogleAnalyticsInstance.Create();
        PluginInterface.HouseAdInstance.Create();
        PluginInterface.GameServicesInstance.SignIn();
        PluginInterface.AdmobConsentInstance.Create();
        PluginInterface.AdmobInstance.Create();
        // Pending notifications are cleared at launch. They are scheduled again on every pause.
        PluginInterface.NativeInstance.CancelNotifications();

        EmojiCompatibility();
    }

    private void SendFromNotification(int val)
    {
        // Only values that match a localNotificationType are logged. Any other value from
        // FromNotification is ignored rather than cast to an unnamed enum value.
        if (Enum.GetValues(typeof(localNotificationType)).Cast<int>().Contains(val))
        {
            localNotificationType type = (localNotificationType)val;
            PluginInterface.GoogleAnalyticsInstance.LogEvent("Notification", string.Format("Open From Notification - {0}", type.ToString()), string.Format("{0:t}", DateTime.Now), 0);
            Debug.Log("admobNotif/ APP STARTED FROM A NOTIFICATION : " + type.ToString());
        }
    }

    private void SendFromNotification()
    {
        int notification = PluginInterface.NativeInstance.FromNotification();
        SendFromNotification(notification);
    }

    private IEnumerator waitWithAction(Action action)
    {
        yield return new WaitForSeconds(10);
        action();
    }

    /// <summary>
    /// Reads the integer after "API-" in the OS string, so text containing "API-28 " gives 28. If
    /// the marker is missing or the text is not a number, TryParse leaves 0, and 0 also turns
    /// emojis off.
    /// </summary>
    private void EmojiCompatibility()
    {
        string fullOS = SystemInfo.operatingSystem;
        string toRemove = "API-";
        int apiStart = fullOS.IndexOf(toRemove);
        fullOS = apiStart < 0 ? string.Empty : fullOS.Substring(apiStart + toRemove.Length).Split(' ')[0];

        int.TryParse(fullOS, out int apiNumber);

        // Below 19, titles and bodies are built without their emoji suffixes.
        if (apiNumber < 19) allowEmojis = false;
    }

    private void OnApplicationPause(bool pause)
    {
        // Pausing schedules notifications. Resuming logs the open and then cancels whatever is
        // still pending.
        if (pause) SetUpNotifications();
        else
        {
            SendFromNotification();
            PluginInterface.NativeInstance.CancelNotifications();
        }
    }

    private void SetUpNotifications()
    {
        if (!PlayerData.Instance.notificationsToggle)
        {
            Debug.Log("Notifications turned off");
            return;
        }

        Debug.Log("setting up notifications");

        // title naming //
        string title = "Empire Penguins" + (allowEmojis ? " 🐧" : string.Empty);

        // calculate 2x expiring message //
        if (PlayerData.Instance.AdBoost)
        {
            // set content //
            List<string> body = new List<string>();
            body.Add("Don't miss out on big rewards! Your X2 boost is about to expire!" + (allowEmojis ? " 🤑" : string.Empty));
            body.Add("Quick! your X2 boost is about to expire!" + (allowEmojis ? " 💰" : string.Empty));

            int rand = UnityEngine.Random.Range(0, 2);
            // rand picks both the body text and the id, so BoostExpiring_A and BoostExpiring_B
            // must stay adjacent and in the same order as the body list.
            int index = (int)(localNotificationType.BoostExpiring_A) + rand;

            Debug.Log("ad boost will end at: " + PlayerData.Instance.AdBoostEnd.ToShortDateString() + " time: " + PlayerData.Instance.AdBoostEnd.ToShortTimeString());
            // Fires 5 minutes before the boost ends.
            PluginInterface.NativeInstance.SetNotification(PlayerData.Instance.AdBoostEnd.AddMinutes(-5), title, body[rand], index, PluginInterface.NotificationType.BigTextStyle);
        }


        // penguins are away
        DateTime threeDaysTime = DateTime.Today.AddDays(3).AddHours(13);
        // threeDaysTime is 13:00 local time three days after today, whatever hour the pause
        // happens. A pause on the 1st gives 13:00 on the 4th.
        if (PlayerData.Instance.AutoBuyers)
        {
            Debug.Log("Notification will trigger: " + threeDaysTime.ToShortDateString() + " " + threeDaysTime.ToShortTimeString());
            double threeDaysCash = Utilities.FixMassiveDouble(CostGenerator.Instance.GetCashPerSecondTotal() * ((threeDaysTime.Subtract(DateTime.Now))).TotalSeconds);
            PluginInterface.NativeInstance.SetNotification(threeDaysTime, title, "Your Penguins miss you! Come back and collect your spoils!" + (allowEmojis ? " 🤑" : string.Empty), (int)(localNotificationType.ThreeDaysNoReturn_A), PluginInterface.NotificationType.BigTextStyle);
        }
        else
        {
            Debug.Log("Notification will trigger: " + threeDaysTime.ToShortDateString() + " " + threeDaysTime.ToShortTimeString());

            PluginInterface.NativeInstance.SetNotification(
                threeDaysTime,
                title,
                "Your Penguins miss you! Come back and claim FREE rewards!" + (allowEmojis ? " 💎" : string.Empty),
                (int)(localNotificationType.ThreeDaysNoReturn_B),
                PluginInterface.NotificationType.BigTextStyle);
        }

        // set daily notif for 8:30 tomorrow
        DateTime tomorrow = DateTime.Today.AddDays(1).AddHours(8.5f);
        // Daily reminder at 08:30 local time tomorrow.
        Debug.Log("Notification will trigger: " + tomorrow.ToShortDateString() + " " + tomorrow.ToShortTimeString());
        PluginInterface.NativeInstance.SetNotification(
            tomorrow,
            title,
            "Hey Boss!, Come and collect your profit!" + (allowEmojis ? " 💰" : string.Empty),
            (int)(localNotificationType.Daily),
            PluginInterface.NotificationType.BigTextStyle);

        // if the time warp can't be claimed yet, notify when it can
        if (!PlayerData.Instance.CanGetDaily30MinTimeWarp)
        {
            // dynamically grab body text  //
            List<string> body = new List<string>();
            body.Add("Get your FREE Time Warp and collect your cash!" + (allowEmojis ? " 🕒" : string.Empty));
            body.Add("Hey Boss!, Your FREE Time Warp is ready to collect!" + (allowEmojis ? " 🕒" : string.Empty));

            // set up index randomly
            int rand = UnityEngine.Random.Range(0, 2);
            // As with the boost message, DailyTimeWarp_A and DailyTimeWarp_B must stay adjacent
            // and match the order of body.
            int index = (int)(localNotificationType.DailyTimeWarp_A) + rand;

            // get time //
            DateTime time = DateTime.Now.AddSeconds(PlayerData.Instance.SecondsUntilNextTimeWarp);
            // Scheduled for the moment the time warp becomes claimable: now plus
            // SecondsUntilNextTimeWarp.
            PluginInterface.NativeInstance.SetNotification(
                time,
                title,
                body[rand],
                index,
                PluginInterface.NotificationType.BigTextStyle);
        }

        Debug.Log("finished setting up notifications");
    }
}
