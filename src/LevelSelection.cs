using UnityEngine;

public class LevelSelection:MonoBehaviour
{
    /// <summary>
    /// Saves the value that PELDERIXAdSdkHelper reads as all levels unlocked.
    /// </summary>
    public void OnUnlockAllLevelsPurchased ()
    {
        PlayerPrefs.SetInt (GameConstants.levelsUnlocked, SessionManager.totalLevels - 1);
        PlayerPrefs.Save ();
    }
}
