// Stand-in for the Nend ad SDK: the interstitial. The game only loads it and never shows it, so
// Load just logs the ad spot it was given.
using UnityEngine;

namespace NendUnityPlugin.AD
{
    public class NendAdInterstitial
    {
        private static readonly NendAdInterstitial s_Instance = new NendAdInterstitial();

        private NendAdInterstitial()
        {
        }

        public static NendAdInterstitial Instance
        {
            get { return s_Instance; }
        }

        public void Load(string apiKey, string spotId)
        {
            Debug.Log("[Nend] interstitial loaded (spot " + spotId + ")");
        }
    }
}
