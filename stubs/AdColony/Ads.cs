// Stand-in for the AdColony rewarded-video SDK: configured zones answer with ads; showing one opens it, grants its reward and closes it; nothing is shown without network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public static class Ads
    {
        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<string> OnRequestInterstitialFailedWithZone;
        public static event Action OnRequestInterstitialFailed;
        public static event Action<InterstitialAd> OnOpened;
        public static event Action<InterstitialAd> OnClosed;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<InterstitialAd> OnLeftApplication;
        public static event Action<string, bool, string, int> OnRewardGranted;

        static readonly Dictionary<string, Zone> zones = new Dictionary<string, Zone>();
        static int lastAdId;

        public static void Configure(string appId, AppOptions options, params string[] zoneIds)
        {
            zones.Clear();
            foreach (var id in zoneIds ?? new string[0])
            {
                if (id != null)
                {
                    zones[id] = new Zone { Identifier = id, RewardName = id };
                }
            }
            OnConfigurationCompleted?.Invoke(new List<Zone>(zones.Values));
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions options)
        {
            if (zoneId == null || !zones.ContainsKey(zoneId))
            {
                OnRequestInterstitialFailed?.Invoke();
                OnRequestInterstitialFailedWithZone?.Invoke(zoneId);
                return;
            }
            OnRequestInterstitial?.Invoke(new InterstitialAd((++lastAdId).ToString(), zoneId));
        }

        // The host starts over: no zones, no listeners.
        internal static void Reset()
        {
            OnConfigurationCompleted = null;
            OnRequestInterstitial = null;
            OnRequestInterstitialFailedWithZone = null;
            OnRequestInterstitialFailed = null;
            OnOpened = null;
            OnClosed = null;
            OnExpiring = null;
            OnLeftApplication = null;
            OnRewardGranted = null;
            zones.Clear();
        }

        /// <summary>
        /// Shows nothing in this stub: for an unexpired ad with network reachable, OnOpened,
        /// OnRewardGranted (success, amount 1, named after the zone) and OnClosed all fire at once
        /// inside this call. The AdColony SDK instead plays a full-screen ad and raises these
        /// events later, as it is watched.
        /// </summary>
        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null || ad.Expired || Application.internetReachability == NetworkReachability.NotReachable)
            {
                return;
            }
            ad.Expired = true;
            Zone zone;
            string rewardName = zones.TryGetValue(ad.ZoneId, out zone) ? zone.RewardName : ad.ZoneId;
            OnOpened?.Invoke(ad);
            OnRewardGranted?.Invoke(ad.ZoneId, true, rewardName, 1);
            OnClosed?.Invoke(ad);
        }
    }

    public class InterstitialAd
    {
        public string Id { get; private set; }
        public string ZoneId { get; private set; }
        public bool Expired { get; internal set; }

        internal InterstitialAd(string id, string zoneId)
        {
            Id = id;
            ZoneId = zoneId;
        }
    }

    [Serializable]
    public class Zone
    {
        public string Identifier;
        public string RewardName;
    }

    public enum AdOrientationType
    {
        AdColonyOrientationPortrait, AdColonyOrientationAll
    }

    public class AppOptions
    {
        public AdOrientationType AdOrientation = AdOrientationType.AdColonyOrientationAll;
        public bool TestModeEnabled;
        public bool GdprRequired;
    }

    public class AdOptions
    {
    }
}
