using UnityEngine;

/// <summary>
/// A glass pane with a person behind it: a hit breaks the pane and goes on to the person.
/// </summary>
public class BreakableWithPerson:MonoBehaviour
{
    public Transform person;

    public static event DamageManager.Hitted OnEnemyHit;

    public void Hit (bool isHeadShot, bool isBodyShot, Vector3 attackDir, Vector3 attackerPos)
    {
        SoundManager.PlayFX (SoundManager.FX.GlassBreak);
        gameObject.SetActive (false);
        if (OnEnemyHit != null) {
            OnEnemyHit.Invoke (person, isHeadShot, isBodyShot, attackDir, attackerPos);
        }
    }
}
