/*
 * Hides the assigned muzzle flash object when StopMuzzle is called.
 */
using UnityEngine;

public class MuzzleHandler:MonoBehaviour
{
    public GameObject muzzleFlash;

    public void StopMuzzle ()
    {
        muzzleFlash.SetActive (false);
    }
}
