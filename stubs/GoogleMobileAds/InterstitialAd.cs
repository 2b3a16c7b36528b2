// Stand-in for the Google Mobile Ads (AdMob) SDK: a full-screen interstitial ad. It loads at
// once; Show raises OnAdOpening then OnAdClosed on the main thread, and the ad must be loaded
// again before the next Show. A destroyed ad raises nothing more.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private bool m_IsLoaded;
        private bool m_IsDestroyed;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnAdOpening;

        public event EventHandler<EventArgs> OnAdClosed;

        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            if (m_IsDestroyed)
            {
                return;
            }
            m_IsLoaded = true;
            Debug.Log("[AdMob] interstitial loaded");
            AdEventQueue.PostInOrder(() => Raise(OnAdLoaded));
        }

        public bool IsLoaded()
        {
            return m_IsLoaded;
        }

        public void Show()
        {
            if (!m_IsLoaded)
            {
                Debug.Log("[AdMob] interstitial not loaded; nothing shown");
                return;
            }
            m_IsLoaded = false;
            Debug.Log("[AdMob] interstitial shown");
            AdEventQueue.PostInOrder(() => Raise(OnAdOpening), () => Raise(OnAdClosed));
        }

        public void Destroy()
        {
            m_IsDestroyed = true;
            m_IsLoaded = false;
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (!m_IsDestroyed)
            {
                handler?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
