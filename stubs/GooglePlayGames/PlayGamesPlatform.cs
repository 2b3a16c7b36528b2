// Stand-in for the Google Play Games plugin: a local sign-in and leaderboard. A local user signs
// in at once; scores are kept in memory (the best per board) and the leaderboard UI logs them.
// Callbacks are posted to the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static readonly PlayGamesPlatform s_Instance = new PlayGamesPlatform();

        private readonly PlayGamesLocalUser m_LocalUser = new PlayGamesLocalUser();
        private readonly SortedDictionary<string, long> m_BestScores = new SortedDictionary<string, long>();

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = s_Instance;
            return s_Instance;
        }

        public ILocalUser localUser
        {
            get { return m_LocalUser; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!m_LocalUser.authenticated)
            {
                Debug.Log("[Leaderboard] not signed in; score " + score + " not kept");
                Engine.Post(() => callback(false));
                return;
            }
            long best;
            if (!m_BestScores.TryGetValue(board, out best) || best < score)
            {
                m_BestScores[board] = score;
            }
            Engine.Post(() => callback(true));
        }

        public void ShowLeaderboardUI()
        {
            if (m_BestScores.Count == 0)
            {
                Debug.Log("[Leaderboard] no scores");
                return;
            }
            foreach (KeyValuePair<string, long> entry in m_BestScores)
            {
                Debug.Log("[Leaderboard] " + entry.Key + ": " + entry.Value);
            }
        }
    }

    internal sealed class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in never fails here and shows no UI; in the real plugin the callback can get
            // false, as when sign-in fails or is cancelled.
            authenticated = true;
            Debug.Log("[Leaderboard] local user signed in");
            Engine.Post(() => callback(true));
        }
    }
}
