// Stand-in for Unity Ads: once initialized a rewarded video is always ready, and showing it counts as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            EngineHost.Log("[ads] initialized");
        }

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions options)
        {
            EngineHost.Log("[ads] video " + placementId + " watched");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }

        // Back to not initialized, as at a fresh start.
        public static void Reset() => isInitialized = false;
    }
}
