/// <summary>
/// The session's static state, shared by every scene; the per-level tables are indexed by
/// currentLevel.
/// </summary>
public static class SessionManager
{
    public static int currentLevel;
    /// <summary>
    /// The three tables below hold 15 entries each, so this count and their lengths must change
    /// together.
    /// </summary>
    public static int totalLevels = 15;
    public static bool isFreeMode;
    public static bool isTutorial;
    public static bool isLevelPaused;
    public static bool isLevelFailed;
    public static string gameOverReason;
    public static int enemyDeathCount;
    public static int waveCompletedCount;
    public static int noOfHeadshots;
    public static int screenToLoad;
    public static int levelFailCount;

    /// <summary>
    /// Each table is indexed by level, 0 to 14; for example, currentLevel 0 gives 5 enemies to
    /// kill, 3 waves and 180 seconds.
    /// </summary>
    static int[] enemiesToKill = { 5, 4, 5, 4, 3, 4, 3, 4, 1, 3, 2, 1, 3, 1, 5 };
    static int[] wavesToComplete = { 3, 1, 1, 1, 2, 1, 2, 1, 1, 1, 1, 1, 1, 1, 1 };
    static float[] levelTimes = { 180, 120, 150, 120, 150, 150, 150, 120, 90, 120, 90, 60, 90, 60, 180 };

    /// <summary>
    /// A currentLevel outside 0 to 14 throws IndexOutOfRangeException here and in the two getters
    /// below; Scenes.Gameplay builds one enemy per unit of this count.
    /// </summary>
    public static int EnemyDeathCount ()
    {
        return enemiesToKill [currentLevel];
    }

    public static int WaveCompletedCount ()
    {
        return wavesToComplete [currentLevel];
    }

    public static float GetTimeOfLevel ()
    {
        return levelTimes [currentLevel];
    }

    /// <summary>
    /// Clears one try's state; currentLevel and levelFailCount stay.
    /// </summary>
    public static void Reset ()
    {
        // isFreeMode, isTutorial, screenToLoad and totalLevels also survive a reset.
        isLevelPaused = false;
        isLevelFailed = false;
        gameOverReason = "";
        enemyDeathCount = 0;
        waveCompletedCount = 0;
        noOfHeadshots = 0;
    }
}
