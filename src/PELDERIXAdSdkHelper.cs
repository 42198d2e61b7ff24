/*
 * Drives the store and rewarded-video buttons. OnEnable hides buttons for items already owned
 * according to PlayerPrefs and subscribes RewardUser to the ad SDK's rewarded-video-shown event. A
 * button click stores which reward is pending, and RewardUser grants it when the video finishes.
 * Purchases pass this object as the callback, and PurchaseSuccessful grants the item matching the
 * product id.
 */
using UnityEngine;

public class PELDERIXAdSdkHelper:MonoBehaviour, IGSSInAppPurchases
{
    public LevelSelection levelSelectionHandler;
    public WeaponSelection weaponSelectionHandler;
    public GameObject removeAdsButton, unlockAllLevelsButton, unlockAllGunsButton;
    bool once;
    /// <summary>
    /// -1 means no reward is pending, 0 means coins and 1 means skipping the level.
    /// </summary>
    int index = -1;

    void OnEnable ()
    {
        ConsoliAds.onRewardedVideoAdShownEvent += RewardUser;

        if (PlayerPrefs.GetInt (GameConstants.removeAds, 0) == 1) {
            removeAdsButton.SetActive (false);
        }
        // The levels button is hidden when the stored unlocked count equals totalLevels minus one.
        if (PlayerPrefs.GetInt (GameConstants.levelsUnlocked, 0) == SessionManager.totalLevels - 1) {
            unlockAllLevelsButton.SetActive (false);
        }
        if (PlayerPrefs.GetInt (GameConstants.gun1, 0) == 1 && PlayerPrefs.GetInt (GameConstants.gun2, 0) == 1 && PlayerPrefs.GetInt (GameConstants.gun3, 0) == 1) {
            unlockAllGunsButton.SetActive (false);
        }
    }

    void OnDisable ()
    {
        ConsoliAds.onRewardedVideoAdShownEvent -= RewardUser;
    }

    public void WatchVideoButtonClicked (int i)
    {
        SoundManager.PlayFX (SoundManager.FX.ButtonClick);
        index = i;
        ConsoliPELDERIXUtills.showRewardedVideo ();
    }

    /// <summary>
    /// Index values other than 0 and 1 grant nothing. Resetting to -1 afterwards means a later ad
    /// event without a new click also grants nothing.
    /// </summary>
    void RewardUser ()
    {
        if (index == 0) {
            HeaderFooter.Instance.TotalCoins += 50;
            ConsoliAds.Instance.LogScreen ("Watch Video To Get Coins Clicked");
        } else if (index == 1) {
            // once blocks a second skip until EnableOnce clears it 10 seconds later.
            if (!once) {
                once = true;
                FindObjectOfType<UIHandler> ().WatchVideoToSkipLevel ();
                StartCoroutine (EnableOnce ());
                ConsoliAds.Instance.LogScreen ("Watch Video On Skip Clicked On Level number " + SessionManager.currentLevel);
            }
        }   
        index = -1;
    }

    System.Collections.IEnumerator EnableOnce ()
    {
        yield return new WaitForSeconds (10);
        once = false;
    }

    public void InAppPurchase (string id)
    {
        SoundManager.PlayFX (SoundManager.FX.ButtonClick);
        Debug.Log ("Going to Purchase " + id);
        PELDERIXInAppPurchases.PurchaseItem (id, this);
    }

    /// <summary>
    /// Ids are compared exactly, and an id matching none of the constants changes nothing. Coin
    /// packs add 100, 500 or 1000 coins.
    /// </summary>
    public void PurchaseSuccessful (string id)
    {
        if (id.Equals (GameConstants.removeAdsInApp)) {
            ConsoliPELDERIXUtills.removeAds ();
            removeAdsButton.SetActive (false);
            ConsoliAds.Instance.LogScreen (ConsoliAds.Instance.productName + " => Store => Remove Ads Purchased");
            Debug.Log ("Remove Ads Purchased");
        } else if (id.Equals (GameConstants.unlockAllLevelsInApp)) {
            levelSelectionHandler.OnUnlockAllLevelsPurchased ();
            ConsoliAds.Instance.LogScreen (ConsoliAds.Instance.productName + " => Store => Unlock All Levels Purchased");
            Debug.Log ("Unlock All Levels Purchased");
        } else if (id.Equals (GameConstants.unlockAllGunsInApp)) {
            weaponSelectionHandler.OnUnlockAllGunsPurchased ();
            ConsoliAds.Instance.LogScreen (ConsoliAds.Instance.productName + " => Store => Unlock All Guns Purchased");
            Debug.Log ("Unlock All Guns Purchased");
        } else if (id.Equals (GameConstants.coinPack1InApp)) {
            HeaderFooter.Instance.TotalCoins += 100;
            ConsoliAds.Instance.LogScreen (ConsoliAds.Instance.productName + " => Store => Coin Pack1 Purchased");
            Debug.Log ("Coin Pack 1 Purchased");
        } else if (id.Equals (GameConstants.coinPack2InApp)) {
            HeaderFooter.Instance.TotalCoins += 500;
            ConsoliAds.Instance.LogScreen (ConsoliAds.Instance.productName + " => Store => Coin Pack2 Purchased");
            Debug.Log ("Coin Pack 2 Purchased");
        } else if (id.Equals (GameConstants.coinPack3InApp)) {
            HeaderFooter.Instance.TotalCoins += 1000;
            ConsoliAds.Instance.LogScreen (ConsoliAds.Instance.productName + " => Store => Coin Pack3 Purchased");
            Debug.Log ("Coin Pack 3 Purchased");
        }
    }

    /// <summary>
    /// Cancelled and failed purchases leave every button and balance unchanged.
    /// </summary>
    public void PurchaseCanceled (string id)
    {
    }

    public void PurchaseFailed (string id)
    {
    }
}
