/*
 * Drives the gameplay HUD and the end-of-level screens. It switches control groups on or off for
 * each level, writes SessionManager counters into HUD texts, and runs the level timer, pause and
 * resume, and the complete and fail dialogues. Other components learn about button presses and
 * state changes through the static events declared at the top. It shares state with SessionManager
 * (currentLevel, isLevelFailed, gameOverReason, isLevelPaused) and stores progress and coins in
 * PlayerPrefs. Awake hides the controls and Start fills the counters. OkButtonClicked then starts
 * play, and each failure path sets gameOverReason and isLevelFailed before it raises OnLevelFail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;
using DG.Tweening;

public class UIHandler : MonoBehaviour
{
    /// <summary>
    /// The events here are static, so subscribers register on the class rather than on an instance
    /// and stay registered until they remove themselves. Every raise site checks for null because
    /// an event with no subscribers is null.
    /// </summary>
    public delegate void ZoomPressed();

    public static event ZoomPressed OnZoomPressed;

    /// <summary>
    /// Raised only from SetCrossHairImage, when it enters state 150 with isTarget true.
    /// </summary>
    public delegate void TutorialNextItem();
    public static event TutorialNextItem OnTutorialNextItem;

    /// <summary>
    /// The string given to FireWeapon is passed on unchanged, and its meaning is left to
    /// subscribers.
    /// </summary>
    public delegate void FirePressed(string str);

    public static event FirePressed OnFirePressed;

    /// <summary>
    /// Raised from UpdateWallHealthBar, LevelFailedNow and the end of ShowTimer. Each of them sets
    /// gameOverReason and isLevelFailed first, so listeners can read both.
    /// </summary>
    public delegate void LevelFail();

    public static event LevelFail OnLevelFail;

    /// <summary>
    /// Raised with false from OkButtonClicked when play starts.
    /// </summary>
    public delegate void TurnObjectiveDataOff(bool val);

    public static event TurnObjectiveDataOff OnTurnObjectiveDataOff;

    /// <summary>
    /// Raised with false from OkButtonClicked, after the timer or enemy generation has been
    /// started.
    /// </summary>
    public delegate void SetHeaderFooter(bool val);

    public static event SetHeaderFooter OnSetHeaderFooter;

    /// <summary>
    /// Raised only in free mode, from OkButtonClicked, where it takes the place of the level timer.
    /// </summary>
    public delegate void GenerateEnemies();

    public static event GenerateEnemies OnGenerateEnemies;

    /// <summary>
    /// Raised just before each scene load in the restart, home, next and skip handlers.
    /// </summary>
    public delegate void ShowLoading();

    public static event ShowLoading OnShowLoading;

    public GameObject gamePlayCanvas;
    public GameObject pauseDialogue;
    public GameObject levelFailDialogue;
    public GameObject levelCompleteDialogue;
    public GameObject resumeText;
    public GameObject watchVideoToSkipLevelButton;

    public Text levelObjText;
    public Text levelFailText;
    public Text levelCompText;

    public Text missionRewardText;
    public Text headshotText;
    public Text totalMissionRewardText;

    /// <summary>
    /// SetControls and SetZoomSlider index fpControls directly (3, 5, 12 to 14, 16 to 18, and every
    /// index from 6 up). Below level 20 it needs at least 19 entries, and extraControls needs at
    /// least 2.
    /// </summary>
    public GameObject[] tpControls;
    public GameObject[] fpControls;
    public GameObject[] extraControls;

    //First Person Change Speed
    public Image changeSpeed3rdPerson;
    public Sprite walkSprite;
    public Sprite runSprite;
    /// <summary>
    /// Flipped by SetSpeedImage. It starts false, so the first call shows the walk sprite.
    /// </summary>
    private bool isRuning;

    public Image fire1stPerson;
    public Sprite axeSprite;
    public Sprite bowSprite;

    //First Person Change State
    public Image state1stPerson;

    public Sprite standSprite;
    public Sprite crouchSprite;
    public Sprite proneSprite;

    //First Person Change Weapon
    public Image gun1stPerson;

    //First Person Zoom State
    private bool enableZoomSlider;

    /// <summary>
    /// Set to true in Start when the stored GameConstants.noReload preference is 1, and false
    /// otherwise.
    /// </summary>
    private bool noReload;

    public Image healthFiller;
    public Image wallHealthFiller;

    public Text xFactorText;

    public Text criminalCountText;
    public Text wavesCountText;
    public Text escapeCountText;
    public Text bulletCountText;
    public Text timeText;
    public GameObject warningBar;
    public Text warningText;

    public GameObject headShotBar;
    public GameObject bodyShotBar;

    public GameObject weaponCamera;

    public Image crossHairImg;
    public Image crossHairTargetImage;
    public GameObject crossHairScan;
    public Transform dots;
    public Sprite normalSprite;
    public Sprite enemySprite;
    public Sprite targetSprite;
    public Sprite notTargetSprite;

    /// <summary>
    /// Seconds left on the level timer, counted down by ShowTimer.
    /// </summary>
    private float time;
    /// <summary>
    /// ShowTimer sets this to true. While it is false the countdown holds its value, but the
    /// coroutine keeps waking once a second.
    /// </summary>
    [HideInInspector] public bool isTimerActive;
    public GameObject tutorialCompletionHeading;
    public GameObject missionAccomplishedHeading;
    public GameObject restartButtonLC;
    public GameObject homeButtonLC;

    /// <summary>
    /// Built by the complete or fail dialogue and read 1.5 seconds later by
    /// DisplayADAndLogEventLevelOver.
    /// </summary>
    private string log;

    /// <summary>
    /// Indexed by SessionManager.currentLevel. The array has 15 entries, so only levels 0 to 14
    /// have text, and a higher index throws IndexOutOfRangeException.
    /// </summary>
    string[] objectiveTexts = {"According to the report, waves of zombies going to attack the barrier wall. Kill them before they kill people.",
                                "Save the girl from deadly zombies. Kill all the zombies before they attact her.",
                                "Stop the rise of zombies and save the humans. Kill all the zombies before they attact people.",
                                "Prevent zombies from escaping from the cage. Kill all the escaped zombies before they run away to the city.",
                                "Giant zombies going to destroy protection wall to attack the city. Kill them before wall destroyed.",
                                "Help the people to reach the ship. Zombies are chasing them. Be a hero and kill all zombies before they goes near to people",
                                "Eliminate giant zombies before they cross the city protection wall",
                                "Innocent girl become trapped on beach. They get nervous, save them from zombies.",
                                "A high profile criminal is making his way to the casino. Wait for him to come out of his car.",
                                "3 Guards are guarding a building. Kill them tactfully that none of them gets aware.",
                                "A drug dealer is on the beach. Keep him in your sight and shoot once the deal is happening to spot the other culprit.",
                                "A mafia god was having a party on the beach. He is leaving away on his yacht. Take him out. ",
                                "A criminal is going to surf on Jet ski. Kill him and his guards.",
                                "A criminal is landing from a plane with a parachute. Shoot the parachute to make it look like an accident.",
                                "A group of gangster's created base in the city. Kill them all."
                               };

    /// <summary>
    /// enableZoomSlider is still false here, so besides hiding every control group this also hides
    /// the zoom slider and turns the weapon camera on.
    /// </summary>
    private void Awake()
    {
        SetControls(false);
    }

    private void Start()
    {
        // The default of 0 means a missing key leaves noReload false.
        if(PlayerPrefs.GetInt(GameConstants.noReload, 0) == 1)
        {
            noReload = true;
        }

        // Filled at once so the HUD shows the SessionManager values before the first kill or wave.
        UpdateCriminalCount();
        UpdateWavesCount();
    }

    public void ZoomWeapon()
    {
        if(OnZoomPressed != null)
        {
            OnZoomPressed();
        }
    }

    public void FireWeapon(string str)
    {  
        if(OnFirePressed != null)
        {
            OnFirePressed(str);
        }
    }

    public void UpdateHealthBar(float hitPoints)
    {
        // Player health arrives on a 0 to 100 scale. For example, 75 hit points gives a fill of
        // 0.75.
        healthFiller.fillAmount = hitPoints / 100f;
    }

    public void UpdateWallHealthBar(float hitPoints)
    {
        // Wall health is already a fraction from 0 to 1, unlike player health. Any value at or
        // below zero fails the level with the fixed wall message.
        wallHealthFiller.fillAmount = hitPoints;

        if (wallHealthFiller.fillAmount <= 0)
        {
            SessionManager.gameOverReason = "Times Up! Try to stop wall damaging kill the zombie near to the wall firstt.";
            SessionManager.isLevelFailed = true;

            if (OnLevelFail != null)
            {
                OnLevelFail();
            }
        }
    }

    /// <summary>
    /// Same failure sequence as the wall check, but with the caller's reason, which
    /// ShowLevelFailDialogue later displays.
    /// </summary>
    public void LevelFailedNow(string failedReason)
    {
        SessionManager.gameOverReason = failedReason;
        SessionManager.isLevelFailed = true;

        if (OnLevelFail != null)
        {
            OnLevelFail();
        }
    }

    /// <summary>
    /// Free mode shows the kill count alone. Otherwise it shows kills over the target from
    /// SessionManager.EnemyDeathCount(), for example "3/10".
    /// </summary>
    public void UpdateCriminalCount()
    {
        if (SessionManager.isFreeMode)
        {
            criminalCountText.text = SessionManager.enemyDeathCount.ToString();
        }
        else
        {
            criminalCountText.text = SessionManager.enemyDeathCount.ToString() + "/" + SessionManager.EnemyDeathCount();
        }
    }

    /// <summary>
    /// Same rule as the kill counter, with the target taken from
    /// SessionManager.WaveCompletedCount().
    /// </summary>
    public void UpdateWavesCount()
    {
        if (SessionManager.isFreeMode)
        {
            wavesCountText.text = SessionManager.waveCompletedCount.ToString();
        }
        else
        {
            wavesCountText.text = SessionManager.waveCompletedCount.ToString() + "/" + SessionManager.WaveCompletedCount();
        }
    }

    /// <summary>
    /// Formats as "escaped/maximum", for example 2 and 5 give "2/5".
    /// </summary>
    public void UpdateEscapeCount(int escapeCount, int maxEscapeCount)
    {
        escapeCountText.text = escapeCount + "/" + maxEscapeCount;
    }

    /// <summary>
    /// Bullets left come first, for example 12 and 30 give "12/30".
    /// </summary>
    public void UpdateBulletsInMagzine(int bulletsLeft, int bulletsInMagzine)
    {
        bulletCountText.text = bulletsLeft + "/" + bulletsInMagzine;
    }

    public void UpdateXFactor(string str)
    {
        xFactorText.text = str;
    }

    public void SetHeadShotImage(bool val)
    {
        headShotBar.SetActive(val);
    }

    public void SetBodyShotImage(bool val)
    {
        bodyShotBar.SetActive(val);
    }

    /// <summary>
    /// The reward is 150 + level × 30, so level 4 shows 270. ShowLevelCompleteDialogue and
    /// DisplayRewardingCoins use the same formula, so all three must change together.
    /// </summary>
    public void ShowObjectiveDialogue()
    {
        HeaderFooter.SetObjectiveText(objectiveTexts[SessionManager.currentLevel]);

        HeaderFooter.SetRewardText(150 + SessionManager.currentLevel * 30);

        SoundManager.SetMusic(SoundManager.Music.GamePlay, SoundManager.MusicState.Pause);
    }

    /// <summary>
    /// Every extra and first-person control is first set to val, and the per-level overrides below
    /// then correct single entries. The order matters, because the overrides must come last. In the
    /// tutorial, extra controls stay hidden even when val is true.
    /// </summary>
    public void SetControls(bool val)
    {
        Debug.Log("SetControls");
        Debug.Log("SessionManager.currentLevel: " + SessionManager.currentLevel);

        for (int i = 0; i < extraControls.Length; i++)
        {
            extraControls[i].SetActive(val);
        }

        if (SessionManager.isTutorial && val)
        {
            for (int i = 0; i < extraControls.Length; i++)
            {
                extraControls[i].SetActive(!val);
            }
        }

        for (int i = 0; i < fpControls.Length; i++)
        {
            fpControls[i].SetActive(val);
        }

        // Levels under 20 use a reduced layout: every first-person entry from index 6 up is
        // hidden, and the checks below turn some back on. The crosshair image is only touched
        // inside this branch.
        if (SessionManager.currentLevel < 20)
        {
            for (int i = 6; i < fpControls.Length; i++)
            {
                fpControls[i].SetActive(false);
            }

            extraControls[1].SetActive(false);
            fpControls[3].SetActive(false);

            // Entry 12 appears only on levels 3, 6, 9, 12 and 14.
            if (SessionManager.currentLevel == 3 || SessionManager.currentLevel == 6 || 
                SessionManager.currentLevel == 9 || SessionManager.currentLevel == 12 || 
                SessionManager.currentLevel == 14)
            {
                fpControls[12].SetActive(val);
            }

            // Entry 17 appears only on levels 0 and 4.
            if (SessionManager.currentLevel == 0 || SessionManager.currentLevel == 4)
            {
                fpControls[17].SetActive(val);
            }

            // Entry 18 appears only on levels 0, 3 and 5.
            if (SessionManager.currentLevel == 0 || SessionManager.currentLevel == 3 || SessionManager.currentLevel == 5)
            {
                fpControls[18].SetActive(val);
            }

            // Entries 13 and 14 follow val on every level below 20, and entry 16 follows it only
            // in free mode.
            fpControls[13].SetActive(val);
            fpControls[14].SetActive(val);

            if(SessionManager.isFreeMode)
            {
                fpControls[16].SetActive(val);
            }

            crossHairImg.enabled = val;
        }

        // Unless SetZoomSlider turned the slider on, it stays hidden and the weapon camera stays
        // on whatever val is. When the slider is on, entry 5 keeps the val set by the loop above.
        if (!enableZoomSlider)
        {
            fpControls[5].SetActive(false);
            weaponCamera.SetActive(true);
        }
    }

    /// <summary>
    /// When isRuning becomes true the walk sprite is shown, and when it becomes false the run
    /// sprite.
    /// </summary>
    public void SetSpeedImage()
    {
        isRuning = !isRuning;

        if (isRuning)
        {
            changeSpeed3rdPerson.sprite = walkSprite;
        }
        else
        {
            changeSpeed3rdPerson.sprite = runSprite;
        }
    }

    /// <summary>
    /// State 1 shows prone and 2 shows stand. Any other value, including 0 or a negative, shows
    /// crouch.
    /// </summary>
    public void SetStateImage(int state)
    {
        if (state == 1)
        {
            state1stPerson.sprite = proneSprite;
        }
        else if (state == 2)
        {
            state1stPerson.sprite = standSprite;
        }
        else
        {
            state1stPerson.sprite = crouchSprite;
        }
    }

    /// <summary>
    /// The zoom slider and the weapon camera are always set to opposite states. The flag is kept so
    /// that later SetControls calls leave this choice in place.
    /// </summary>
    public void SetZoomSlider(bool val)
    {
        enableZoomSlider = val;

        fpControls[5].SetActive(val);

        weaponCamera.SetActive(!val);
    }

    /// <summary>
    /// The objective text is refreshed from currentLevel before the pause dialogue opens, and
    /// ConsoliPELDERIXUtills.showAd is called with 3. Time scale is set to 0.00001 rather than
    /// zero, so scaled waits still advance, 100,000 times slower.
    /// </summary>
    public void PauseButtonClicked()
    {
        SoundManager.PlayFX(SoundManager.FX.ButtonClick);

        SoundManager.SetMusic(SoundManager.Music.GamePlay, SoundManager.MusicState.Pause);

        SessionManager.isLevelPaused = true;

        levelObjText.text = objectiveTexts[SessionManager.currentLevel];

        SetControls(false);
        pauseDialogue.SetActive(true);
        ConsoliPELDERIXUtills.showAd(3);
        Time.timeScale = 0.00001f;
    }

    /// <summary>
    /// Time scale must be back at 1 before ShowTimer starts, because its one-second waits use
    /// scaled time. During the tutorial the controls are left off here.
    /// </summary>
    public void OkButtonClicked()
    {
        SoundManager.PlayFX(SoundManager.FX.ButtonClick);

        SoundManager.SetMusic(SoundManager.Music.GamePlay, SoundManager.MusicState.UnPause);

        Time.timeScale = 1f;

        if (OnTurnObjectiveDataOff != null)
        {
            OnTurnObjectiveDataOff(false);
        }

        if (SessionManager.isFreeMode)
        {
            if (OnGenerateEnemies != null)
            {
                OnGenerateEnemies();
            }
        }
        else
        {
            StartCoroutine(ShowTimer());
        }

        if (OnSetHeaderFooter != null)
        {
            OnSetHeaderFooter(false);
        }

        if (!SessionManager.isTutorial)
        {
            SetControls(true);
        }
    }

    /// <summary>
    /// Counts whole seconds from the level time. The loop runs while time ≥ 0, so a 60-second level
    /// shows "1 : 00" down to "0 : 00" and fails about a second after zero is shown. The text turns
    /// red at 5 or less, and the timer ambiance starts when time equals 5 exactly.
    /// </summary>
    IEnumerator ShowTimer()
    {
        time = SessionManager.GetTimeOfLevel();

        isTimerActive = true;

        while (time >= 0)
        {
            if (time <= 5)
            {
                timeText.color = Color.red;

                if (time == 5)
                {
                    SoundManager.SetAmbiance(SoundManager.Ambiance.Timer, SoundManager.MusicState.Play);
                }
            }

            timeText.text = ToMinuteSeconds(time);
            yield return new WaitForSeconds(1f);

            if (isTimerActive)
            {
                time -= 1;
            }
        }

        // Reached only once the countdown drops below zero. It stops the ambiance, then fails the
        // level with the time-up reason.
        SoundManager.SetAmbiance(SoundManager.Ambiance.Timer, SoundManager.MusicState.Stop);
        SessionManager.gameOverReason = "Times Up! Try to complete the task in the provided time.";

        SessionManager.isLevelFailed = true;

        if (OnLevelFail != null)
        {
            OnLevelFail();
        }
    }

    /// <summary>
    /// Truncates to whole seconds before splitting. For example, 125.7 becomes 125, which gives 2
    /// minutes and 5 seconds and the text "2 : 05".
    /// </summary>
    string ToMinuteSeconds(float time)
    {
        int minutes = (int)time / 60;
        int seconds = (int)time % 60;

        if (seconds >= 10)
        {
            return minutes + " : " + seconds;
        }
        else
        {
            return minutes + " : " + "0" + seconds;
        }
    }

    /// <summary>
    /// Hides the pause dialogue and shows the countdown text, which ResumeCoroutine animates and
    /// then hides.
    /// </summary>
    public void ResumeButtonClicked()
    {
        SoundManager.PlayFX(SoundManager.FX.ButtonClick);

        pauseDialogue.SetActive(false);
        resumeText.SetActive(true);
        StartCoroutine(ResumeCoroutine());
    }

    /// <summary>
    /// Time scale is still 0.00001 from PauseButtonClicked, so each 0.00001-second scaled wait
    /// lasts about one real second. The countdown "3, 2, 1, Go" therefore takes about five real
    /// seconds before play resumes.
    /// </summary>
    IEnumerator ResumeCoroutine()
    {
        yield return new WaitForSeconds(0.00001f);
        resumeText.GetComponent<Animation>().Play();

        resumeText.GetComponent<Text>().text = "3";
        yield return new WaitForSeconds(0.00001f);

        resumeText.GetComponent<Text>().text = "2";
        yield return new WaitForSeconds(0.00001f);

        resumeText.GetComponent<Text>().text = "1";
        yield return new WaitForSeconds(0.00001f);

        resumeText.GetComponent<Text>().text = "Go";
        yield return new WaitForSeconds(0.00001f);

        // The text is cleared before the controls come back, and time scale is restored only at
        // the end, so play stays frozen during the whole countdown.
        resumeText.SetActive(false);
        resumeText.GetComponent<Text>().text = string.Empty;

        SetControls(true);
        SessionManager.isLevelPaused = false;
        Time.timeScale = 1f;

        SoundManager.SetMusic(SoundManager.Music.GamePlay, SoundManager.MusicState.UnPause);
    }

    /// <summary>
    /// Reaches the same end state as ResumeCoroutine, with no countdown. It does not hide the pause
    /// dialogue itself.
    /// </summary>
    public void ResumeIt()
    {
        resumeText.SetActive(false);
        resumeText.GetComponent<Text>().text = string.Empty;

        SetControls(true);

        SessionManager.isLevelPaused = false;
        Time.timeScale = 1f;

        SoundManager.SetMusic(SoundManager.Music.GamePlay, SoundManager.MusicState.UnPause);
    }

    /// <summary>
    /// Time.timeScale is global and persists across scene loads, so it is reset before loading
    /// scene 2 with screenToLoad 3. levelFailCount is kept here, while the home and next handlers
    /// zero it.
    /// </summary>
    public void RestartButtonClicked()
    {
        SoundManager.PlayFX(SoundManager.FX.ButtonClick);
        Time.timeScale = 1f;
        gamePlayCanvas.SetActive(false);
        if (OnShowLoading != null)
        {
            OnShowLoading();
        }
        SessionManager.screenToLoad = 3;
        SessionManager.Reset();
        SceneManager.LoadScene(2);
    }

    /// <summary>
    /// Calls ConsoliPELDERIXUtills.showAd with 1 before loading scene 1 with screenToLoad 0.
    /// </summary>
    public void HomeButtonClicked()
    {
        SoundManager.PlayFX(SoundManager.FX.ButtonClick);
        Time.timeScale = 1f;
        gamePlayCanvas.SetActive(false);
        if (OnShowLoading != null)
        {
            OnShowLoading();
        }

        ConsoliPELDERIXUtills.showAd(1);

        SessionManager.screenToLoad = 0;
        SessionManager.Reset();
        SessionManager.levelFailCount = 0;
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Loads scene 1 with screenToLoad 1 and zeroes levelFailCount. currentLevel is not changed
    /// here.
    /// </summary>
    public void NextButtonClicked()
    {
        SoundManager.PlayFX(SoundManager.FX.ButtonClick);
        Time.timeScale = 1f;
        gamePlayCanvas.SetActive(false);
        if (OnShowLoading != null)
        {
            OnShowLoading();
        }
        SessionManager.screenToLoad = 1;      
        SessionManager.Reset();
        SessionManager.levelFailCount = 0;
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Unlocks the next level only when the current level is the highest unlocked one. For example,
    /// with 4 unlocked and level 4 played, the count becomes 5, while replaying level 2 leaves it
    /// at 4. currentLevel is then advanced before Reset and the reload of scene 2.
    /// </summary>
    public void WatchVideoToSkipLevel()
    {
        if (SessionManager.currentLevel == PlayerPrefs.GetInt(GameConstants.levelsUnlocked, 0))
        {
            PlayerPrefs.SetInt(GameConstants.levelsUnlocked, PlayerPrefs.GetInt(GameConstants.levelsUnlocked, 0) + 1);
        }

        Time.timeScale = 1f;
        gamePlayCanvas.SetActive(false);

        if (OnShowLoading != null)
        {
            OnShowLoading();
        }
        SessionManager.screenToLoad = 3;
        SessionManager.currentLevel += 1;
        SessionManager.Reset();
        SessionManager.levelFailCount = 0;
        SceneManager.LoadScene(2);
    }

    /// <summary>
    /// The tutorial path hides restart and home, stores the tutorial-done flag and clears
    /// isTutorial, so it runs once.
    /// </summary>
    public void ShowLevelCompleteDialogue()
    {
        SoundManager.SetMusic(SoundManager.Music.GamePlay, SoundManager.MusicState.Stop);
        SoundManager.PlayFX(SoundManager.FX.LevelComplete);

        
        if (SessionManager.isTutorial)
        {
            tutorialCompletionHeading.SetActive(true);
            restartButtonLC.SetActive(false);
            homeButtonLC.SetActive(false);
            
            PlayerPrefs.SetInt(GameConstants.tutorial, 1);
            SessionManager.isTutorial = false;
        }
        else
        {
            missionAccomplishedHeading.SetActive(true);
        }
        

        // Same unlock rule as WatchVideoToSkipLevel.
        if (SessionManager.currentLevel == PlayerPrefs.GetInt(GameConstants.levelsUnlocked, 0))
        {
            PlayerPrefs.SetInt(GameConstants.levelsUnlocked, PlayerPrefs.GetInt(GameConstants.levelsUnlocked, 0) + 1);
        }

        // Only the mission reward is added, and only while the stored balance (500 when unset) is
        // at most 10,000. For example, 9,990 at level 2 gains 210 to reach 10,200, and later
        // completions then add nothing.
        if(PlayerPrefs.GetInt(GameConstants.coins, 500) <= 10000)
        {
            PlayerPrefs.SetInt(GameConstants.coins, PlayerPrefs.GetInt(GameConstants.coins, 500) + (150 + SessionManager.currentLevel * 30));
        }
        
        // The log text and the analytics event use 1-based level numbers, and the analytics event
        // passes HeaderFooter.Instance.TotalCoins as its score. Invoke calls by method name, so
        // renaming DisplayADAndLogEventLevelOver silently stops the call.
        log = "Level " + (SessionManager.currentLevel + 1) + " Completed";
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "level", (SessionManager.currentLevel + 1).ToString(), HeaderFooter.Instance.TotalCoins);
        Invoke("DisplayADAndLogEventLevelOver", 1.5f);

        // The integer overload of Random.Range excludes its maximum, so 0, 1 and 2 each pick one
        // of the three messages.
        int randNum = Random.Range(0, 3);
        if(randNum == 0)
        {
            SessionManager.gameOverReason = "Great Job Cadet!";
        }
        else if(randNum == 1)
        {
            SessionManager.gameOverReason = "That's how A Solider Performs";
        }
        else
        {
            SessionManager.gameOverReason = "Task Completed! Great Job";
        }

        levelCompText.text = SessionManager.gameOverReason;
        levelCompleteDialogue.SetActive(true);
        StartCoroutine(DisplayRewardingCoins());
    }

    /// <summary>
    /// Counts up in steps of 30, then 5, then 30, every 0.1 scaled seconds. Each amount is a
    /// multiple of its step, so the counts end exactly on the reward. For example, level 2 with 3
    /// headshots shows 210 in 7 steps, 90 in 18 steps and 300 in 10 steps. With no headshots the
    /// middle loop is skipped and its text is left untouched.
    /// </summary>
    IEnumerator DisplayRewardingCoins()
    {
        int missionReward = 150 + SessionManager.currentLevel * 30;
        int headshotReward = SessionManager.noOfHeadshots * 30;
        int totalReward = missionReward + headshotReward;

        int calculatedCoins = 0;

        while(calculatedCoins < missionReward)
        {
            calculatedCoins += 30;

            missionRewardText.text = calculatedCoins.ToString();
            SoundManager.PlayFX(SoundManager.FX.Coin);
            yield return new WaitForSeconds(0.1f);
        }

        calculatedCoins = 0;

        while (calculatedCoins < headshotReward)
        {
            calculatedCoins += 5;
            headshotText.text = calculatedCoins.ToString();
            SoundManager.PlayFX(SoundManager.FX.Coin);
            yield return new WaitForSeconds(0.1f);
        }

        calculatedCoins = 0;
        while (calculatedCoins < totalReward)
        {
            calculatedCoins += 30;
            totalMissionRewardText.text = calculatedCoins.ToString();
            SoundManager.PlayFX(SoundManager.FX.Coin);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Hides the controls and crosshair, then shows whatever reason the failing path stored.
    /// Logging and the delayed call work as in the complete dialogue.
    /// </summary>
    public void ShowLevelFailDialogue()
    {
        SoundManager.SetMusic(SoundManager.Music.GamePlay, SoundManager.MusicState.Stop);
        SoundManager.PlayFX(SoundManager.FX.LevelFail);
        SetControls(false);
        DisableCrossHairImages();

        levelFailText.text = SessionManager.gameOverReason;

        levelFailDialogue.SetActive(true);
        
        log = "Level " + (SessionManager.currentLevel + 1) + " Failed";
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "level", (SessionManager.currentLevel + 1).ToString(), HeaderFooter.Instance.TotalCoins);
        Invoke("DisplayADAndLogEventLevelOver", 1.5f);
    }

    /// <summary>
    /// Reads log when it runs, 1.5 seconds after the dialogue, then calls
    /// ConsoliPELDERIXUtills.showAd with 2.
    /// </summary>
    void DisplayADAndLogEventLevelOver()
    {
        ConsoliPELDERIXUtills.logScreen(log);
        ConsoliPELDERIXUtills.showAd(2);
    }

    public void ShowWatchVideoButton()
    {
        watchVideoToSkipLevelButton.SetActive(true);
    }

    /// <summary>
    /// Always shows the same fixed message. The bar is not deactivated in this class: after three
    /// seconds HideWarningBar plays the "GoWarningBar" clip on its Animation.
    /// </summary>
    public void ShowWarning()
    {
        warningText.text = "You Are Required to Complete Your Task";
        warningBar.SetActive(true);
        SoundManager.PlayFX(SoundManager.FX.Dialogue);

        StartCoroutine(HideWarningBar());
    }

    IEnumerator HideWarningBar()
    {
        yield return new WaitForSeconds(3f);
        warningBar.GetComponent<Animation>().Play("GoWarningBar");
        SoundManager.PlayFX(SoundManager.FX.Dialogue);
    }

    /// <summary>
    /// True shows the enemy sprite and false the normal one.
    /// </summary>
    public void ChangeCrossHairImage(bool isTarget)
    {
        crossHairImg.sprite = isTarget ? enemySprite : normalSprite;
    }

    /// <summary>
    /// val selects a state. 0 hides the scan and the target image. 1 shows the scan and restarts
    /// the dot animation. 150 shows the target image with the target or non-target sprite. Any
    /// other value changes nothing.
    /// </summary>
    public void SetCrossHairImage(int val, bool isTarget)
    {
        if (val == 0)
        {
            crossHairScan.SetActive(false);
            crossHairTargetImage.gameObject.SetActive(false);
            // dotsCo keeps its old handle after being stopped, so later calls in state 0 stop it
            // again and clear the dots.
            if (dotsCo != null)
            {
                StopCoroutine(dotsCo);
                DeactivateDots();
            }
        }
        else
        {
            if (val == 1)
            {
                crossHairScan.SetActive(true);
                crossHairTargetImage.gameObject.SetActive(false);
                // The handle is kept so that states 0 and 150 can stop the dot animation and clear
                // the dots; a scan already running is stopped first.
                if (dotsCo != null)
                {
                    StopCoroutine(dotsCo);
                }
                dotsCo = StartCoroutine(ShowDotsCo(0.1f));
            }

            if (val == 150)
            {
                crossHairScan.SetActive(false);
                crossHairTargetImage.gameObject.SetActive(true);
                if (dotsCo != null)
                {
                    StopCoroutine(dotsCo);
                    DeactivateDots();
                }

                // OnTutorialNextItem is raised each time state 150 is entered with a target, not
                // just the first time.
                if (isTarget)
                {
                    crossHairTargetImage.sprite = targetSprite;
                    if (OnTutorialNextItem != null)
                    {
                        OnTutorialNextItem();
                    }
                }
                else
                {
                    crossHairTargetImage.sprite = notTargetSprite;
                }
            }

        }
        
    }

    /// <summary>
    /// Handle to the running ShowDotsCo, used by SetCrossHairImage to stop it.
    /// </summary>
    Coroutine dotsCo;

    /// <summary>
    /// Cycles through the first three children of dots, adding one every t seconds and then
    /// clearing them. It needs at least three children and runs until stopped through dotsCo.
    /// </summary>
    IEnumerator ShowDotsCo(float t)
    {
        while(true)
        {
            DeactivateDots();
            yield return new WaitForSeconds(t);
            ActivateDot(0);
            yield return new WaitForSeconds(t);
            ActivateDot(1);
            yield return new WaitForSeconds(t);
            ActivateDot(2);
        }
    }

    /// <summary>
    /// Disables the crosshair and target Image components rather than their objects. The scan
    /// object is deactivated.
    /// </summary>
    public void DisableCrossHairImages()
    {
        crossHairImg.enabled = false;
        crossHairTargetImage.enabled = false;
        crossHairScan.SetActive(false);
    }

    /// <summary>
    /// index must be below dots.childCount, or GetChild throws.
    /// </summary>
    void ActivateDot(int index)
    {
        dots.GetChild(index).gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides every child of dots, not only the three that ShowDotsCo turns on.
    /// </summary>
    void DeactivateDots()
    {

        for(int i = 0; i < dots.childCount; i++)
        {
            dots.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles the fill image's parent, so the bar's frame hides together with the fill.
    /// </summary>
    public void showWallHealthBar(bool show)
    {
        wallHealthFiller.transform.parent.gameObject.SetActive(show);
    }

    /// <summary>
    /// Toggles the parent of the wave text, so its container hides with it.
    /// </summary>
    public void showWaveCountText(bool show)
    {
        wavesCountText.transform.parent.gameObject.SetActive(show);
    }
}
