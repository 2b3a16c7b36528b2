// Stand-in for the Vungle video ad SDK: the game only initializes it, so init logs the app id
// of this platform (Android).
using UnityEngine;

public static class Vungle
{
    public static void init(string androidAppId, string iosAppId, string winAppId)
    {
        Debug.Log("[Vungle] init " + androidAppId);
    }
}
