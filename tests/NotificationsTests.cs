/*
 * Checks what the game asks the notification plug-in to do when it pauses and resumes. The stub
 * AndroidJavaObject writes each call to Log. Scheduled parses startNotification calls from a slice
 * of that log into a map of notification type to time. Seconds converts an expected local time to
 * UTC epoch seconds for comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace EmpirePenguins.Tests
{
    public class NotificationsTests : GameTest
    {
        private const string Plugin = "AndroidJavaObject com.torriro.unityplugins.notifications.NotificationManager.";

        // the notifications asked for in this part of the log: their type's number -> when (the plug-in's seconds since 1970)
        private static Dictionary<int, long> Scheduled(string log)
        {
            // Group 1 is the time (the first argument) and group 2 is a one-digit type.
            // ToDictionary throws if a type is scheduled twice.
            return Regex.Matches(log, Regex.Escape(Plugin) + @"startNotification\((\d+), .*, (\d), 2\)").Cast<Match>()
                .ToDictionary(m => int.Parse(m.Groups[2].Value), m => long.Parse(m.Groups[1].Value));
        }

        private static long Seconds(DateTime when)
        {
            // Converts to UTC before subtracting the epoch, so the result does not depend on the
            // TZ setting.
            return (long)(when.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        [Fact]
        public void PausingSchedulesTheNotificationsAndResumingFromOneCancelsThemAndLogsIt()
        {
            // a phone away from UTC: the plug-in still takes seconds since 1970 UTC
            string zone = Environment.GetEnvironmentVariable("TZ");
            // Clearing the cache makes TimeZoneInfo pick up the changed TZ variable.
            Environment.SetEnvironmentVariable("TZ", "Asia/Kolkata");
            TimeZoneInfo.ClearCachedData();
            try
            {
                StartGame();
                FinishTutorial();
                Player.AddToAdBoost();
                Player.RetrievedDaily30MinTimeWarp();

                // Only log text written after this offset is searched, so earlier calls are
                // ignored.
                int start = Log.Length;
                Host.Pause(true);
                var scheduled = Scheduled(Log.Substring(start));
                // The four notifications: type 6, type 0, one of 3 or 4, and one of 1 or 2.
                Assert.Equal(4, scheduled.Count);
                Assert.Equal(Seconds(DateTime.Today.AddDays(3).AddHours(13)), scheduled[6]); // three days away, no managers
                Assert.Equal(Seconds(DateTime.Today.AddDays(1).AddHours(8.5)), scheduled[0]); // daily at 8:30
                Assert.Equal(Seconds(Player.AdBoostEnd.AddMinutes(-5)), scheduled.Single(n => n.Key == 3 || n.Key == 4).Value);
                // The notification is scheduled a moment before this line runs, so its time falls
                // 0 to 2 seconds short of a day from now.
                Assert.InRange(scheduled.Single(n => n.Key == 1 || n.Key == 2).Value - Seconds(DateTime.Now.AddDays(1)), -2, 0);

                // The stub reports that the app was opened from a notification.
                AndroidJavaObject.Answers["fromNotification"] = 1;
                start = Log.Length;
                Host.Pause(false);
                Assert.Contains(Plugin + "clearNotifications()", Log.Substring(start));
                Assert.Contains("Open From Notification - DailyTimeWarp_A", Log.Substring(start));
            }
            finally
            {
                // Restored in finally, so a failed assertion cannot leave other tests in the other
                // time zone.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void TurnedOffInSettingsNoneIsScheduledAndAResumeNotFromOneLogsNothing()
        {
            StartGame();
            FinishTutorial();
            Tap(Named("SettingsButton"));
            int start = Log.Length;
            Tap(ButtonOf(UnityEngine.Object.FindObjectsOfType<SettingsPanel>()[0], "notificationToggle"));
            // Turning notifications off clears any that are already scheduled.
            Assert.Contains(Plugin + "clearNotifications()", Log.Substring(start));

            Host.Pause(true);
            Host.Pause(false);
            Assert.DoesNotContain("startNotification", Log.Substring(start));
            Assert.DoesNotContain("Open From Notification", Log);
        }

        [Fact]
        public void AStartFromANotificationIsLoggedAfterTenSeconds()
        {
            AndroidJavaObject.Answers["fromNotification"] = 0;
            StartGame();
            Frames(50);
            Assert.DoesNotContain("Open From Notification", Log);
            // 50 frames is too early for the log entry, and 110 frames in total is enough.
            Frames(60);
            Assert.Contains("Open From Notification - Daily,", Log);
        }
    }
}
