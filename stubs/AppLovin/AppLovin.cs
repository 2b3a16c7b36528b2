// Stand-in for the AppLovin ad SDK: the game only initializes it and preloads an interstitial
// it never shows, so both calls just log.
using UnityEngine;

public static class AppLovin
{
    public static void InitializeSdk()
    {
        Debug.Log("[AppLovin] sdk initialized");
    }

    public static void PreloadInterstitial()
    {
        Debug.Log("[AppLovin] interstitial preloaded");
    }
}
