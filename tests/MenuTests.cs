/*
 * Checks the menu scene and a gameplay scene: the frame-time readout, the far clip plane, the
 * header's coin count and dialogs, the loading screen's timing, rewarded videos, store-approved
 * purchases and the saved sound volumes. Every test starts from the clean engine and session that
 * SceneTest's constructor sets up. Menu loads scene 1, while Play from the base class loads scene
 * 2 at a given level. Coin totals are read back through the header's text, and saved flags through
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// Loads scene 1, runs its first frame and returns the scene's PELDERIXAdSdkHelper, so tests
    /// can drive the menu's video and purchase buttons.
    /// </summary>
    static PELDERIXAdSdkHelper Menu ()
    {
        Load (1);
        return Object.FindObjectOfType<PELDERIXAdSdkHelper> ();
    }

    [Fact]
    public void TheFpsDisplayShowsTheFrameTime ()
    {
        Play ();
        Engine.Step (3);
        // 33.3 ms is 1000 / 30, rounded to one decimal and shown next to the frame rate.
        Assert.Equal ("33.3 ms (30 fps)", Object.FindObjectOfType<FPSDisplay> ().GetComponent<Text> ().text);
    }

    [Fact]
    public void TheFarClipFollowsTheLevel ()
    {
        Play (3);
        FarSetting far = Object.FindObjectOfType<FarSetting> ();
        // Level 3 must pick entry 3 of farAngles as the camera's far clip distance.
        Assert.Equal (far.farAngles [3], far.cam.farClipPlane);
    }

    [Fact]
    public void TheHeaderShowsAndSavesCoinsAndOpensItsDialogs ()
    {
        Menu ();
        HeaderFooter header = HeaderFooter.Instance;
        Assert.Equal ("750", header.coinsText.text);
        // A fresh session starts with 750 coins, and they are already saved to PlayerPrefs by the
        // time the menu has loaded.
        Assert.Equal (750, PlayerPrefs.GetInt (GameConstants.coins));
        header.TotalCoins = 900;
        // Reloading builds a new header, which shows 900 only if setting TotalCoins saved the
        // value.
        Load (1);
        Assert.NotSame (header, HeaderFooter.Instance);
        Assert.Equal ("900", HeaderFooter.Instance.coinsText.text);
        HeaderFooter.Instance.SettingsButtonClicked ();
        HeaderFooter.Instance.MoreCashButtonClicked ();
        Assert.True (HeaderFooter.Instance.settings.activeSelf);
        Assert.True (HeaderFooter.Instance.coinDialog.activeSelf);
        Assert.True (Sound ("buttonClick").isPlaying);
    }

    [Fact]
    public void TheLoadingScreenHidesAfterThreeScaledSeconds ()
    {
        Menu ();
        Time.timeScale = 0.5f;
        // At half speed, 5.9 seconds of stepping is 2.95 scaled seconds, just under the
        // three-second limit, so the loading screen stays up.
        Engine.Step (5.9);
        Assert.True (Shown ("Loading"));
        // Adding 0.2 seconds brings the total to 6.1, or 3.05 scaled seconds, so the loading
        // screen is now hidden.
        Engine.Step (0.2);
        Assert.False (Shown ("Loading"));
    }

    [Fact]
    public void AVideoGivesFiftyCoinsOrSkipsTheLevelOnce ()
    {
        PELDERIXAdSdkHelper helper = Menu ();
        // A video that no button asked for rewards nothing.
        ConsoliPELDERIXUtills.showRewardedVideo ();
        Assert.Equal ("750", HeaderFooter.Instance.coinsText.text);
        helper.WatchVideoButtonClicked (0);
        // Button 0 pays 50 coins, so 750 becomes 800.
        Assert.Equal ("800", HeaderFooter.Instance.coinsText.text);
        Play (4);
        helper = Object.FindObjectOfType<PELDERIXAdSdkHelper> ();
        helper.WatchVideoButtonClicked (1);
        helper.WatchVideoButtonClicked (1);
        // Two clicks of button 1 from level 4 skip only once, to level 5.
        Assert.Equal (5, SessionManager.currentLevel);
        // The skip loads the next level one frame later, which replaces the helper.
        Engine.Step (0.1);
        Assert.NotSame (helper, Object.FindObjectOfType<PELDERIXAdSdkHelper> ());
    }

    [Fact]
    public void PurchasesAreUnpaidUntilTheStoreApprovesThem ()
    {
        PELDERIXAdSdkHelper helper = Menu ();
        foreach (string id in new[] { GameConstants.removeAdsInApp, GameConstants.unlockAllLevelsInApp, GameConstants.unlockAllGunsInApp, GameConstants.coinPack1InApp }) {
            helper.InAppPurchase (id);
        }
        Assert.Equal ("750", HeaderFooter.Instance.coinsText.text);
        // A sum of 0 shows that no flag was saved before the store approved the purchase.
        Assert.Equal (0, PlayerPrefs.GetInt (GameConstants.removeAds, 0) + PlayerPrefs.GetInt (GameConstants.levelsUnlocked, 0) + PlayerPrefs.GetInt (GameConstants.gun1, 0));
        Assert.True (helper.removeAdsButton.activeSelf);

        foreach (string id in new[] { GameConstants.removeAdsInApp, GameConstants.unlockAllLevelsInApp, GameConstants.unlockAllGunsInApp, GameConstants.coinPack1InApp, GameConstants.coinPack2InApp, GameConstants.coinPack3InApp }) {
            AppStore.Approve (id);
            helper.InAppPurchase (id);
        }
        // Together the three coin packs add 1600, taking 750 to 2350.
        Assert.Equal ("2350", HeaderFooter.Instance.coinsText.text);
        Assert.False (helper.removeAdsButton.activeSelf);
        // Unlocking all levels saves the index of the last level, totalLevels - 1.
        Assert.Equal (SessionManager.totalLevels - 1, PlayerPrefs.GetInt (GameConstants.levelsUnlocked));
        // Each of the three gun flags is saved as 1.
        Assert.Equal (3, PlayerPrefs.GetInt (GameConstants.gun1) + PlayerPrefs.GetInt (GameConstants.gun2) + PlayerPrefs.GetInt (GameConstants.gun3));
        // An approval pays one purchase only.
        helper.InAppPurchase (GameConstants.coinPack1InApp);
        Assert.Equal ("2350", HeaderFooter.Instance.coinsText.text);

        int shown = ConsoliAds.Instance.interstitialsShown;
        Play ();
        Object.FindObjectOfType<UIHandler> ().PauseButtonClicked ();
        // With ads removed, pausing must not show an interstitial.
        Assert.Equal (shown, ConsoliAds.Instance.interstitialsShown);
        Load (1);
        helper = Object.FindObjectOfType<PELDERIXAdSdkHelper> ();
        // After a reload these buttons stay hidden, because the saved flags decide whether they
        // show.
        Assert.False (helper.unlockAllLevelsButton.activeSelf);
        Assert.False (helper.unlockAllGunsButton.activeSelf);
        Assert.False (helper.removeAdsButton.activeSelf);
    }

    [Fact]
    public void SoundsPlayWithTheSavedVolumes ()
    {
        // The volumes are saved before the menu loads, so the sound manager reads them when the
        // scene starts.
        PlayerPrefs.SetFloat ("SoundVolume", 0.5f);
        PlayerPrefs.SetFloat ("MusicVolume", 0.3f);
        Menu ();
        AudioSource music = Sound ("gamePlay1");
        SoundManager.SetMusic (SoundManager.Music.GamePlay, SoundManager.MusicState.Play);
        Assert.True (music.isPlaying);
        Assert.Equal (0.3f, music.volume);
        SoundManager.SetMusic (SoundManager.Music.GamePlay, SoundManager.MusicState.Pause);
        Assert.False (music.isPlaying);
        SoundManager.SetMusic (SoundManager.Music.GamePlay, SoundManager.MusicState.UnPause);
        Assert.True (music.isPlaying);
        SoundManager.SetMusic (SoundManager.Music.GamePlay, SoundManager.MusicState.Stop);
        Assert.False (music.isPlaying);
        SoundManager.SetAmbiance (SoundManager.Ambiance.Siren, SoundManager.MusicState.Play);
        Assert.Equal (0.3f, Sound ("policeSirenAmbiance").volume);
        Assert.True (Sound ("policeSirenAmbiance").isPlaying);
        SoundManager.PlayFX (SoundManager.FX.Coin);
        Assert.Equal (0.5f, Sound ("coin").volume);
        // Setting MusicVolume changes every music source, including the menu track, and saves the
        // new value.
        SoundManager.Instance.MusicVolume = 0.9f;
        Assert.Equal (0.9f, Sound ("mainMenu").volume);
        Assert.Equal (0.9f, PlayerPrefs.GetFloat ("MusicVolume"));
    }
}
