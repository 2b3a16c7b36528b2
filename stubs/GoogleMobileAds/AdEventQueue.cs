// Stand-in for the Google Mobile Ads (AdMob) SDK: raises an ad's events in order on the main
// thread, one per frame, as the SDK does while an ad is on screen.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal static class AdEventQueue
    {
        public static void PostInOrder(params Action[] steps)
        {
            PostNext(new Queue<Action>(steps));
        }

        private static void PostNext(Queue<Action> steps)
        {
            Engine.Post(() =>
            {
                steps.Dequeue()();
                if (steps.Count > 0)
                {
                    PostNext(steps);
                }
            });
        }
    }
}
