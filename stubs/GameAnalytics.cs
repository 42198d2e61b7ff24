// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK); it is not that SDK. It prints each
// progression event instead of sending it.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined, Start, Complete, Fail
    }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent (GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            Debug.Log ("GameAnalytics: " + progressionStatus + " " + progression01 + " " + progression02 + " score " + score);
        }
    }
}
