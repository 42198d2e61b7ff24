/*
 * Covers level flow and HUD through UIHandler. Each test loads a level with Play and usually
 * presses OK to start. It then checks dialogues, controls, timers, sounds, saved PlayerPrefs and
 * static SessionManager state. Restart, Home and Next load scenes, so after Engine.Step(0) the
 * test fetches the new UIHandler or confirms none remains, rather than reusing the old reference.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
    [Fact]
    public void OkStartsPlayWithTheLevelsControlsAndTheTimer ()
    {
        UIHandler ui = Play (3);
        Assert.True (Shown ("ObjectivePanel"));
        Assert.False (ui.fpControls [13].activeSelf);
        Assert.False (Sound ("gamePlay1").isPlaying);
        ui.OkButtonClicked ();
        Assert.False (Shown ("HeaderFooter"));
        Assert.True (Sound ("gamePlay1").isPlaying);
        // Range(0, 19) tests every control slot, so an extra active control fails, not only a
        // missing one.
        Assert.Equal (new[] { 0, 1, 2, 4, 12, 13, 14, 18 }, Enumerable.Range (0, 19).Where (i => ui.fpControls [i].activeSelf));
        Assert.True (ui.extraControls [0].activeSelf);
        Assert.False (ui.extraControls [1].activeSelf);
        Assert.True (ui.crossHairImg.enabled);
        // Level 3 starts at two minutes, shown as minutes, a spaced colon and two-digit seconds.
        // One second later it reads 1 : 59.
        Assert.Equal ("2 : 00", ui.timeText.text);
        Engine.Step (1);
        Assert.Equal ("1 : 59", ui.timeText.text);
    }

    [Fact]
    public void PauseSlowsTimeAndResumeCountsDown ()
    {
        UIHandler ui = Play ();
        ui.OkButtonClicked ();
        ui.PauseButtonClicked ();
        Assert.True (SessionManager.isLevelPaused);
        Assert.True (ui.pauseDialogue.activeSelf);
        Assert.False (ui.fpControls [0].activeSelf);
        Assert.StartsWith ("According to the report", ui.levelObjText.text);
        ui.ResumeButtonClicked ();
        Assert.False (ui.pauseDialogue.activeSelf);
        // Each second shows the next countdown word while the level stays paused. Only the fifth
        // second unpauses, restores timeScale 1 and shows the controls.
        foreach (string count in new[] { "3", "2", "1", "Go" }) {
            Engine.Step (1);
            Assert.Equal (count, ui.resumeText.GetComponent<UnityEngine.UI.Text> ().text);
            Assert.True (SessionManager.isLevelPaused);
        }
        Engine.Step (1);
        Assert.False (SessionManager.isLevelPaused);
        Assert.Equal (1f, Time.timeScale);
        Assert.False (ui.resumeText.activeSelf);
        Assert.True (ui.fpControls [0].activeSelf);
        Assert.True (Sound ("gamePlay1").isPlaying);
    }

    [Fact]
    public void TimeUpFailsTheLevelAndASecondFailOffersTheSkip ()
    {
        UIHandler ui = Play (13);
        ui.OkButtonClicked ();
        // After 56 s the timer sound plays and the text turns red. The fail dialogue is still
        // hidden at 60.9 s but shown by 61.1 s.
        Engine.Step (56);
        Assert.True (Sound ("timer").isPlaying);
        Assert.Equal (Color.red, ui.timeText.color);
        Engine.Step (4.9);
        Assert.False (ui.levelFailDialogue.activeSelf);
        Engine.Step (0.2);
        Assert.True (ui.levelFailDialogue.activeSelf);
        Assert.Equal ("Times Up! Try to complete the task in the provided time.", ui.levelFailText.text);
        Assert.False (Sound ("timer").isPlaying);
        Assert.True (Sound ("levelFail").isPlaying);
        Assert.False (ui.watchVideoToSkipLevelButton.activeSelf);
        // The interstitial check compares with the count read just before, so earlier shows do not
        // matter.
        int shown = ConsoliAds.Instance.interstitialsShown;
        Engine.Step (1.5);
        Assert.Equal (shown + 1, ConsoliAds.Instance.interstitialsShown);

        // After the restart, a wall health of 0 gives a second fail, which raises levelFailCount
        // to 2 and shows the watch-video skip button.
        ui.RestartButtonClicked ();
        Engine.Step (0);
        ui = Object.FindObjectOfType<UIHandler> ();
        Assert.False (SessionManager.isLevelFailed);
        ui.UpdateWallHealthBar (0);
        Assert.Equal (2, SessionManager.levelFailCount);
        Assert.StartsWith ("Times Up! Try to stop wall damaging", ui.levelFailText.text);
        Assert.True (ui.watchVideoToSkipLevelButton.activeSelf);
    }

    [Fact]
    public void KillingTheLevelsEnemiesCompletesIt ()
    {
        // With one level unlocked, beating level 1 must unlock level 2 and leave 750 + 180 coins
        // saved.
        PlayerPrefs.SetInt (GameConstants.levelsUnlocked, 1);
        UIHandler ui = Play (1);
        ui.OkButtonClicked ();
        Shoot (Enemy (1));
        Assert.Equal ("1/4", ui.criminalCountText.text);
        Shoot (Enemy (2));
        Shoot (Enemy (3));
        Shoot (Enemy (4), false, true);
        Assert.True (ui.levelCompleteDialogue.activeSelf);
        Assert.True (ui.missionAccomplishedHeading.activeSelf);
        Assert.Equal (2, PlayerPrefs.GetInt (GameConstants.levelsUnlocked));
        Assert.Equal (750 + 180, PlayerPrefs.GetInt (GameConstants.coins));
        string time = ui.timeText.text;
        // The timer must freeze on completion, so its text is unchanged 4 s later. By then the
        // rewards read 180 and 90, totalling 270.
        Engine.Step (4);
        Assert.Equal (time, ui.timeText.text);
        Assert.Equal ("180", ui.missionRewardText.text);
        Assert.Equal ("90", ui.headshotText.text);
        Assert.Equal ("270", ui.totalMissionRewardText.text);
        // Replaying a beaten level unlocks nothing more.
        ui.RestartButtonClicked ();
        Engine.Step (0);
        ui = Object.FindObjectOfType<UIHandler> ();
        ui.OkButtonClicked ();
        // Four head shots this time; levelsUnlocked must stay at 2.
        for (int i = 1; i <= 4; i++) {
            Shoot (Enemy (i));
        }
        Assert.True (ui.levelCompleteDialogue.activeSelf);
        Assert.Equal (2, PlayerPrefs.GetInt (GameConstants.levelsUnlocked));
    }

    [Fact]
    public void HomeNextAndSkipLoadTheirScenes ()
    {
        UIHandler ui = Play (2);
        // A nonzero fail count checks that Home resets it to 0.
        SessionManager.levelFailCount = 2;
        ui.HomeButtonClicked ();
        Assert.True (Shown ("Loading"));
        Engine.Step (0);
        Assert.Null (Object.FindObjectOfType<UIHandler> ());
        Assert.Equal (0, SessionManager.levelFailCount);
        Assert.Equal (0, SessionManager.screenToLoad);
        ui = Play (2);
        ui.NextButtonClicked ();
        Engine.Step (0);
        Assert.Null (Object.FindObjectOfType<UIHandler> ());
        Assert.Equal (1, SessionManager.screenToLoad);
        ui = Play (0);
        // Skipping level 0 by video loads level 1 with a fresh 0/4 count, and levelsUnlocked stays
        // at 1.
        ui.WatchVideoToSkipLevel ();
        Engine.Step (0);
        Assert.Equal (1, SessionManager.currentLevel);
        Assert.Equal (1, PlayerPrefs.GetInt (GameConstants.levelsUnlocked));
        Assert.Equal ("0/4", Object.FindObjectOfType<UIHandler> ().criminalCountText.text);
    }

    [Fact]
    public void TheTutorialKeepsControlsHiddenAndIsSavedWhenDone ()
    {
        // The tutorial flag must be set before Play. The tutorial's single kill saves the tutorial
        // pref, clears the flag and hides the complete dialogue's restart button.
        SessionManager.isTutorial = true;
        UIHandler ui = Play (8);
        ui.OkButtonClicked ();
        Assert.False (ui.fpControls [0].activeSelf);
        Shoot (Enemy (1));
        Assert.True (ui.tutorialCompletionHeading.activeSelf);
        Assert.False (ui.restartButtonLC.activeSelf);
        Assert.Equal (1, PlayerPrefs.GetInt (GameConstants.tutorial));
        Assert.False (SessionManager.isTutorial);
    }

    [Fact]
    public void TheCrosshairScansWithDotsAndMarksTargets ()
    {
        UIHandler ui = Play ();
        // A value of 1 with the flag false shows the scan, and after 0.25 s two of three dots are
        // lit. With 150, the flag picks the target or not-target sprite and no dots stay lit. With
        // 0 the target image hides.
        ui.SetCrossHairImage (1, false);
        Assert.True (ui.crossHairScan.activeSelf);
        Engine.Step (0.25);
        Assert.Equal (2, Enumerable.Range (0, 3).Count (i => ui.dots.GetChild (i).gameObject.activeSelf));
        ui.SetCrossHairImage (150, true);
        Assert.False (ui.crossHairScan.activeSelf);
        Assert.Same (ui.targetSprite, ui.crossHairTargetImage.sprite);
        Assert.Equal (0, Enumerable.Range (0, 3).Count (i => ui.dots.GetChild (i).gameObject.activeSelf));
        ui.SetCrossHairImage (150, false);
        Assert.Same (ui.notTargetSprite, ui.crossHairTargetImage.sprite);
        ui.SetCrossHairImage (0, false);
        Assert.False (ui.crossHairTargetImage.gameObject.activeSelf);
        ui.ChangeCrossHairImage (true);
        Assert.Same (ui.enemySprite, ui.crossHairImg.sprite);
        ui.ChangeCrossHairImage (false);
        Assert.Same (ui.normalSprite, ui.crossHairImg.sprite);
    }

    [Fact]
    public void TheHudShowsCountsBarsAndStates ()
    {
        UIHandler ui = Play (0, true);
        ui.UpdateEscapeCount (1, 3);
        ui.UpdateBulletsInMagzine (4, 5);
        ui.UpdateXFactor ("x2");
        ui.UpdateHealthBar (75);
        ui.UpdateCriminalCount ();
        Assert.Equal (new[] { "1/3", "4/5", "x2", "0" }, new[] { ui.escapeCountText.text, ui.bulletCountText.text, ui.xFactorText.text, ui.criminalCountText.text });
        Assert.Equal (0.75f, ui.healthFiller.fillAmount);
        // SetSpeedImage toggles: the first call shows walk, the second run.
        ui.SetSpeedImage ();
        Assert.Same (ui.walkSprite, ui.changeSpeed3rdPerson.sprite);
        ui.SetSpeedImage ();
        Assert.Same (ui.runSprite, ui.changeSpeed3rdPerson.sprite);
        // SetStateImage maps 1 to the prone sprite and 5 to the crouch sprite.
        ui.SetStateImage (1);
        Assert.Same (ui.proneSprite, ui.state1stPerson.sprite);
        ui.SetStateImage (5);
        Assert.Same (ui.crouchSprite, ui.state1stPerson.sprite);
        ui.SetZoomSlider (true);
        Assert.True (ui.fpControls [5].activeSelf);
        Assert.False (ui.weaponCamera.activeSelf);
        // Hiding the wall bar must leave the UI object itself active.
        ui.showWallHealthBar (false);
        Assert.False (ui.wallHealthFiller.gameObject.activeInHierarchy);
        Assert.True (ui.gameObject.activeSelf);
        ui.ShowWarning ();
        Assert.True (ui.warningBar.activeSelf);
        Engine.Step (3.1);
        Assert.True (ui.warningBar.GetComponent<Animation> ().IsPlaying ("GoWarningBar"));
    }

    [Fact]
    public void FreeModeSpawnsCyclingPrefabsAndPathsUpToTheLimit ()
    {
        UIHandler ui = Play (0, true);
        FreeMode free = Object.FindObjectOfType<FreeMode> ();
        ui.OkButtonClicked ();
        // After 5 s, three enemies alternate the A and B prefabs and take the paths in free.paths
        // order. The time text is empty.
        Engine.Step (5);
        EnemyAI[] spawned = Object.FindObjectsOfType<EnemyAI> (false);
        Assert.Equal (new[] { "SoldierBadNPC_A", "SoldierBadNPC_B", "SoldierBadNPC_A" }, spawned.Select (e => e.name));
        Assert.Equal (free.paths, spawned.Select (e => e.GetComponent<SWS.splineMove> ().pathContainer));
        Assert.InRange (spawned [0].transform.position.z, 69f, 71f);
        Assert.Equal ("", ui.timeText.text);
        Engine.Step (5);
        // Another 5 s adds none, so three is the cap.
        Assert.Equal (3, Object.FindObjectsOfType<EnemyAI> (false).Length);

        // A kill spawns the next, until escapes reach the limit.
        Shoot (spawned [0]);
        // The kill counts 1 and a B enemy replaces it, keeping three.
        Assert.Equal ("1", ui.criminalCountText.text);
        Assert.Equal (3, free.currentEnemies);
        Assert.Equal ("SoldierBadNPC_B", Object.FindObjectsOfType<EnemyAI> (false).Last ().name);
        for (int i = 0; i < 3; i++) {
            // Three escapes hit the limit, so the next kill is not replaced, and 3 s later two
            // remain.
            free.IncrementEscapeEnemies ();
        }
        Shoot (spawned [1]);
        Engine.Step (3);
        Assert.Equal (2, free.currentEnemies);
    }
}
