// Stand-in for the sign-in service (Google Play Games / Game Center behind Unity's Social API).
// Authenticate succeeds with a local player whose id and name come from the settings PLAYER_ID and
// PLAYER_NAME (default: from the machine's user name). Reported scores and progress are kept and
// printed; the Show*UI calls print what the service would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        IUserProfile[] friends { get; }
    }

    public interface IAchievement
    {
    }

    public interface IAchievementDescription
    {
    }

    public class LocalPlayer : ILocalUser
    {
        public string userName { get; } = Environment.GetEnvironmentVariable("PLAYER_NAME") ?? Environment.UserName;
        public string id { get; } = Environment.GetEnvironmentVariable("PLAYER_ID") ?? "player-" + Environment.UserName;
        public bool authenticated { get; private set; }

        public IUserProfile[] friends
        {
            get { return new IUserProfile[0]; }
        }

        /// <summary>
        /// Signs in at once and always reports success, whereas the real service answers later and
        /// can fail.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Console.WriteLine("[sign-in] signed in as " + userName + " (" + id + ")");
            callback(true);
        }
    }

    public class LocalPlatform
    {
        public ILocalUser localUser { get; } = new LocalPlayer();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> progress = new Dictionary<string, double>();
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
            Console.WriteLine("[sign-in] achievement banner " + (value ? "on" : "off"));
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static LocalPlatform Active { get; set; } = new LocalPlatform();

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        /// <summary>
        /// Keeps only the last score reported for each board and always reports success, with no
        /// service contacted.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.scores[board] = score;
            Console.WriteLine("[sign-in] score " + score + " on " + board);
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.progress[achievementID] = progress;
            Console.WriteLine("[sign-in] achievement " + achievementID + " at " + progress + "%");
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("[sign-in] achievements: " + string.Join(", ", Active.progress.Select(p => p.Key + " " + p.Value + "%")));
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[sign-in] leaderboards: " + string.Join(", ", Active.scores.Select(p => p.Key + " " + p.Value)));
        }
    }
}
