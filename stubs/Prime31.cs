// Stand-in for the Prime31 AdMob and Flurry plug-ins: an interstitial that loads, shows and is closed at once; analytics events are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class AdMob
    {
        static bool loaded;

        public static void requestInterstital(string androidAdUnitId, string iosAdUnitId)
        {
            EngineHost.Log("[ad] interstitial requested");
            loaded = true;
        }

        public static bool isInterstitalReady() => loaded;

        // The player closes the ad at once, so the dismiss event is raised before this returns.
        public static void displayInterstital()
        {
            if (!loaded) return;
            EngineHost.Log("[ad] interstitial shown");
            loaded = false;
            EngineHost.Log("[ad] interstitial closed");
            AdMobAndroidManager.RaiseInterstitialDismissed();
        }

        // Unloads any requested interstitial.
        public static void Reset() => loaded = false;
    }

    public static class AdMobAndroidManager
    {
        public static event Action interstitialDismissingScreenEvent;

        internal static void RaiseInterstitialDismissed() => interstitialDismissingScreenEvent?.Invoke();
    }

    public static class FlurryAnalytics
    {
        public static void logEvent(string eventName) => logEvent(eventName, null);

        public static void logEvent(string eventName, Dictionary<string, string> parameters)
        {
            string line = "[analytics] " + eventName;
            if (parameters != null)
                foreach (KeyValuePair<string, string> p in parameters)
                    line += " " + p.Key + "=" + p.Value;
            EngineHost.Log(line);
        }
    }
}
