// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the calls
// go to the active social platform, which PlayGamesPlatform.Activate sets.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get { return Platform.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Platform.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Platform.ShowLeaderboardUI();
        }

        private static ISocialPlatform Platform
        {
            get
            {
                // With no platform active this throws, unlike Unity, whose Social.Active falls
                // back to a default platform when none is set.
                if (Active == null)
                {
                    throw new InvalidOperationException("Social: no platform is active (call PlayGamesPlatform.Activate first)");
                }
                return Active;
            }
        }
    }
}
