/*
 * Holds an enemy's health as a float and lowers it through two Damage overloads. Each overload
 * raises its own static event with the health left. The detailed overload also refreshes a
 * fill-image health bar when isEnemyCanvasAttach is set. Health is not clamped here, and listeners
 * decide when the enemy dies.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealth:MonoBehaviour
{
    public float health;
    public float totalHealth;
    public Image healthBarFiller;
    public bool isEnemyCanvasAttach;

    public delegate void EnemyHit (MonoBehaviour obj, float val);

    public static event EnemyHit OnEnemyHit;

    public delegate void OnBigEnemyHit (MonoBehaviour enemyHealth, float val, Transform obj, bool isHeadShot, bool isBodyShot, Vector3 attackDir, Vector3 attackerPos);

    public static event OnBigEnemyHit onBigEnemyHit;

    public void Damage (float amount)
    {
        // Health can drop below zero; listeners receive that raw value.
        health -= amount;

        if (OnEnemyHit != null) {
            OnEnemyHit.Invoke (this, health);
        }
    }

    public void Damage (float amount, Transform obj, bool isHeadShot, bool isBodyShot, Vector3 attackDir, Vector3 attackerPos)
    {
        health -= amount;
        if (isEnemyCanvasAttach) {
            NormalizedHealthLeft (normalizeHealth ());
        }
        if (onBigEnemyHit != null) {
            onBigEnemyHit.Invoke (this, health, obj, isHeadShot, isBodyShot, attackDir, attackerPos);
        }
    }

    float normalizeHealth ()
    {
        // Ratio of remaining health, for example 50 / 200 gives 0.25 for the bar.
        return health / totalHealth;
    }

    void NormalizedHealthLeft (float healthLeft)
    {
        UpdateHealthBar (healthLeft);
    }

    public void UpdateHealthBar (float healthLeft)
    {
        // Negative ratios become 0. Values above 1 pass through unchanged.
        if (healthLeft <= 0) {
            healthLeft = 0;
        }
        if (healthBarFiller) {
            healthBarFiller.fillAmount = healthLeft;
        }
    }
}
