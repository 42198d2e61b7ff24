// Stand-in for the ConsoliAds ad SDK; it is not that SDK and shows no ads. It logs screens and
// interstitials, counts the interstitials shown, and reports every rewarded video as shown.
using UnityEngine;

public class ConsoliAds
{
    public delegate void RewardedVideoAdShown ();

    public static event RewardedVideoAdShown onRewardedVideoAdShownEvent;

    public static readonly ConsoliAds Instance = new ConsoliAds ();
    public string productName = "Sniper";
    public int interstitialsShown;

    public void LogScreen (string screenName)
    {
        Debug.Log ("ConsoliAds: screen " + screenName);
    }

    public void ShowInterstitial (int sceneIndex)
    {
        interstitialsShown++;
        Debug.Log ("ConsoliAds: interstitial at scene " + sceneIndex);
    }

    public void ShowRewardedVideo ()
    {
        Debug.Log ("ConsoliAds: rewarded video shown");
        if (onRewardedVideoAdShownEvent != null) {
            onRewardedVideoAdShownEvent.Invoke ();
        }
    }
}
