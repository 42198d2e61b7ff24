using UnityEngine;

/// <summary>
/// Sits on an enemy and turns a bullet's hit into the static event that EnemyManager applies: a big
/// enemy loses health per hit, any other dies at once.
/// </summary>
public class DamageManager:MonoBehaviour
{
    public bool isBigEnemy;

    public delegate void Hitted (Transform obj, bool isHeadShot, bool isBodyShot, Vector3 attackDir, Vector3 attackerPos);

    public static event Hitted OnHitted;

    public static event Hitted bigEnemyOnHitted;

    public void Hit (bool isHeadShot, bool isBodyShot, Vector3 attackDir, Vector3 attackerPos)
    {
        if (isBigEnemy) {
            if (bigEnemyOnHitted != null) {
                bigEnemyOnHitted.Invoke (transform, isHeadShot, isBodyShot, attackDir, attackerPos);
            }
        } else if (OnHitted != null) {
            OnHitted.Invoke (transform, isHeadShot, isBodyShot, attackDir, attackerPos);
        }
    }
}
