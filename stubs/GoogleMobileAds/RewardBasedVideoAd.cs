// Stand-in for the Google Mobile Ads (AdMob) SDK: the shared rewarded video ad. It loads at
// once; Show raises OnAdOpening, OnAdStarted, OnAdRewarded and OnAdClosed on the main thread,
// one per frame, and the ad must be loaded again before the next Show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd s_Instance = new RewardBasedVideoAd();

        private bool m_IsLoaded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return s_Instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnAdOpening;

        public event EventHandler<EventArgs> OnAdStarted;

        public event EventHandler<Reward> OnAdRewarded;

        public event EventHandler<EventArgs> OnAdClosed;

        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            m_IsLoaded = true;
            Debug.Log("[AdMob] rewarded video loaded");
            AdEventQueue.PostInOrder(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public bool IsLoaded()
        {
            return m_IsLoaded;
        }

        public void Show()
        {
            if (!m_IsLoaded)
            {
                Debug.Log("[AdMob] rewarded video not loaded; nothing shown");
                return;
            }
            m_IsLoaded = false;
            Debug.Log("[AdMob] rewarded video shown");
            Reward reward = new Reward { Type = "reward", Amount = 1 };
            AdEventQueue.PostInOrder(
                () => OnAdOpening?.Invoke(this, EventArgs.Empty),
                () => OnAdStarted?.Invoke(this, EventArgs.Empty),
                () => OnAdRewarded?.Invoke(this, reward),
                () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
