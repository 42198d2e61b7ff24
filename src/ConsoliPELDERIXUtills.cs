using UnityEngine;

/// <summary>
/// The game's calls into the ad SDK; interstitials stop once remove ads is bought.
/// </summary>
public static class ConsoliPELDERIXUtills
{
    public static void showAd (int sceneIndex)
    {
        if (PlayerPrefs.GetInt (GameConstants.removeAds, 0) == 1) {
            return;
        }
        ConsoliAds.Instance.ShowInterstitial (sceneIndex);
    }

    public static void logScreen (string screenName)
    {
        ConsoliAds.Instance.LogScreen (screenName);
    }

    public static void showRewardedVideo ()
    {
        ConsoliAds.Instance.ShowRewardedVideo ();
    }

    public static void removeAds ()
    {
        PlayerPrefs.SetInt (GameConstants.removeAds, 1);
        PlayerPrefs.Save ();
    }
}
