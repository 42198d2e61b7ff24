/*
 * Records an all-guns purchase by setting each of the three gun keys to 1, then saving.
 */
using UnityEngine;

public class WeaponSelection:MonoBehaviour
{
    public void OnUnlockAllGunsPurchased ()
    {
        PlayerPrefs.SetInt (GameConstants.gun1, 1);
        PlayerPrefs.SetInt (GameConstants.gun2, 1);
        PlayerPrefs.SetInt (GameConstants.gun3, 1);
        PlayerPrefs.Save ();
    }
}
