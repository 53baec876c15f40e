// Stand-in for Unity's Social API (sign-in, leaderboards, achievements): it signs in at once, logs each report and keeps it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                EngineHost.Log("[social] signed in");
                callback?.Invoke(true);
            }
        }

        public static LocalUser localUser { get; private set; } = new LocalUser();
        public static readonly List<(string board, long score)> reportedScores = new List<(string, long)>();
        public static readonly List<(string achievement, double progress)> reportedProgress = new List<(string, double)>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            EngineHost.Log("[leaderboard] " + board + " " + score.ToString(CultureInfo.InvariantCulture));
            reportedScores.Add((board, score));
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            EngineHost.Log("[achievement] " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            reportedProgress.Add((achievementID, progress));
            callback?.Invoke(true);
        }

        // Empties the kept reports and signs the user out, as at a fresh start.
        public static void Clear()
        {
            reportedScores.Clear();
            reportedProgress.Clear();
            localUser = new LocalUser();
        }
    }
}
