/// <summary>
/// PlayerPrefs keys and store product ids.
/// </summary>
public static class GameConstants
{
    /// <summary>
    /// PlayerPrefs keys: removeAds at 1 stops interstitials in ConsoliPELDERIXUtills,
    /// levelsUnlocked at totalLevels - 1 opens all levels, and each gun key at 1 unlocks that gun.
    /// </summary>
    public const string coins = "Coins";
    public const string levelsUnlocked = "LevelsUnlocked";
    public const string removeAds = "RemoveAds";
    public const string noReload = "NoReload";
    public const string tutorial = "Tutorial";
    public const string gun1 = "Gun1";
    public const string gun2 = "Gun2";
    public const string gun3 = "Gun3";

    /// <summary>
    /// Store product ids, kept apart from the PlayerPrefs keys above that record what a purchase
    /// unlocked.
    /// </summary>
    public const string removeAdsInApp = "remove_ads";
    public const string unlockAllLevelsInApp = "unlock_all_levels";
    public const string unlockAllGunsInApp = "unlock_all_guns";
    public const string coinPack1InApp = "coin_pack_1";
    public const string coinPack2InApp = "coin_pack_2";
    public const string coinPack3InApp = "coin_pack_3";
}
