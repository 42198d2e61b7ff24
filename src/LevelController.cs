/*
 * Connects static game events to this level's scene objects. While enabled, it subscribes to
 * UIHandler's, EnemyManager's and EnemyAI's events and passes each one on to UIHandler, FreeMode,
 * the loading screen or the header objects. Each kill raises SessionManager.enemyDeathCount. In
 * free mode the kill is passed to FreeMode. Otherwise the level completes when the count reaches
 * SessionManager.EnemyDeathCount(). Hostage alerts are raised again as OnAlertTarget, once per
 * target.
 */
using UnityEngine;

/// <summary>
/// The level's controller: hands the HUD's and the enemies' events on to the UI, the free mode and
/// the session.
/// </summary>
public class LevelController:MonoBehaviour
{
    public UIHandler uiHandler;
    public FreeMode freeMode;
    public GameObject loadingScreen;
    public GameObject headerFooter;
    public GameObject objectivePanel;
    public Transform[] targets;

    public delegate void AlertTarget (Transform obj);

    public static event AlertTarget OnAlertTarget;

    /// <summary>
    /// OnDisable removes every handler added here. Without that, the static events would still hold
    /// this controller's handlers after it was disabled.
    /// </summary>
    void OnEnable ()
    {
        UIHandler.OnLevelFail += OnLevelFail;
        UIHandler.OnGenerateEnemies += OnGenerateEnemies;
        UIHandler.OnShowLoading += OnShowLoading;
        UIHandler.OnSetHeaderFooter += OnSetHeaderFooter;
        UIHandler.OnTurnObjectiveDataOff += OnTurnObjectiveDataOff;
        EnemyManager.ShowHeadShot += ShowHeadShot;
        EnemyManager.ShowBodyShot += ShowBodyShot;
        EnemyManager.OnEnemyDeath += OnEnemyDeath;
        EnemyAI.OnEnemyDeathReason += OnEnemyDeathReason;
        // Both hostage events go to the same handler, so either one alerts every target.
        EnemyManager.OnAlertHostage += AlertTargets;
        EnemyManager.OnAlertHostageVillan += AlertTargets;
    }

    void OnDisable ()
    {
        UIHandler.OnLevelFail -= OnLevelFail;
        UIHandler.OnGenerateEnemies -= OnGenerateEnemies;
        UIHandler.OnShowLoading -= OnShowLoading;
        UIHandler.OnSetHeaderFooter -= OnSetHeaderFooter;
        UIHandler.OnTurnObjectiveDataOff -= OnTurnObjectiveDataOff;
        EnemyManager.ShowHeadShot -= ShowHeadShot;
        EnemyManager.ShowBodyShot -= ShowBodyShot;
        EnemyManager.OnEnemyDeath -= OnEnemyDeath;
        EnemyAI.OnEnemyDeathReason -= OnEnemyDeathReason;
        EnemyManager.OnAlertHostage -= AlertTargets;
        EnemyManager.OnAlertHostageVillan -= AlertTargets;
    }

    void Start ()
    {
        SoundManager.SetMusic (SoundManager.Music.GamePlay, SoundManager.MusicState.Play);
        uiHandler.ShowObjectiveDialogue ();
    }

    /// <summary>
    /// The fail count lives in SessionManager and is not reset here. The first fail gives a count
    /// of 1 and only the dialogue; the second gives 2 and adds the video button.
    /// </summary>
    void OnLevelFail ()
    {
        uiHandler.isTimerActive = false;
        SessionManager.levelFailCount++;
        uiHandler.ShowLevelFailDialogue ();
        // From the second fail in a row, the player is offered to skip the level by a video.
        if (SessionManager.levelFailCount >= 2) {
            uiHandler.ShowWatchVideoButton ();
        }
    }

    /// <summary>
    /// Needs freeMode to be set, and Scenes.Gameplay assigns it only in free mode.
    /// </summary>
    void OnGenerateEnemies ()
    {
        freeMode.GenerateEnemies ();
    }

    void OnShowLoading ()
    {
        loadingScreen.SetActive (true);
    }

    void OnSetHeaderFooter (bool val)
    {
        headerFooter.SetActive (val);
    }

    void OnTurnObjectiveDataOff (bool val)
    {
        objectivePanel.SetActive (val);
    }

    void ShowHeadShot ()
    {
        uiHandler.SetHeadShotImage (true);
    }

    void ShowBodyShot ()
    {
        uiHandler.SetBodyShotImage (true);
    }

    /// <summary>
    /// The equality test fires once. If EnemyDeathCount() is 3, the third death shows the
    /// level-complete dialogue, and a count of 4 would not.
    /// </summary>
    void OnEnemyDeath ()
    {
        SessionManager.enemyDeathCount++;
        uiHandler.UpdateCriminalCount ();
        if (SessionManager.isFreeMode) {
            freeMode.EnemyDied ();
        } else if (SessionManager.enemyDeathCount == SessionManager.EnemyDeathCount ()) {
            uiHandler.isTimerActive = false;
            uiHandler.ShowLevelCompleteDialogue ();
        }
    }

    void OnEnemyDeathReason (string reason)
    {
        uiHandler.LevelFailedNow (reason);
    }

    /// <summary>
    /// Alerts every target of the level, so the living side of a hostage pair reacts.
    /// </summary>
    void AlertTargets ()
    {
        // With no subscribers, the targets are not walked at all.
        if (OnAlertTarget != null) {
            foreach (Transform target in targets) {
                OnAlertTarget.Invoke (target);
            }
        }
    }
}
