/*
 * Acts as the central listener for enemy events. It subscribes in OnEnable and unsubscribes in
 * OnDisable. Movement requests from EnemyAI become calls on the sender's splineMove component.
 * Death and hostage events are re-raised as this class's own static events, so other code can
 * listen in one place. Ordinary hits kill an enemy outright. Big-enemy hits deal 100 damage
 * through EnemyHealth, whose event returns here and kills once health reaches zero. Kills also
 * play a head- or body-shot sound, count headshots and raise display events.
 */
using SWS;
using UnityEngine;

public class EnemyManager:MonoBehaviour
{
    public delegate void HeadShot ();

    public static event HeadShot ShowHeadShot;

    public delegate void BodyShot ();

    public static event BodyShot ShowBodyShot;

    public delegate void EnemyDeath ();

    public static event EnemyDeath OnEnemyDeath;

    public delegate void PublicDeath ();

    public static event PublicDeath OnPublicDeath;

    public delegate void EnemyDeathByEnemy ();

    public static event EnemyDeathByEnemy OnEnemyDeathByEnemy;

    public delegate void AlertHostage ();

    public static event AlertHostage OnAlertHostage;

    public delegate void AlertHostageVillan ();

    public static event AlertHostageVillan OnAlertHostageVillan;

    public delegate void PhoneCall ();

    public static event PhoneCall OnPhoneCall;

    /// <summary>
    /// Each subscription has a matching removal in OnDisable. A static event keeps its handlers, so
    /// an unpaired addition would keep calling into this instance after it is disabled.
    /// </summary>
    void OnEnable ()
    {
        EnemyAI.OnStartMove += OnStartMove;
        EnemyAI.OnPauseMove += OnPauseMove;
        EnemyAI.OnResumeMove += OnResumeMove;
        EnemyAI.OnStopMove += OnStopMove;
        EnemyAI.OnChangeSpeed += OnChangeSpeed;

        EnemyAI.OnEnemyDeath += OnEnemyDeath_;
        EnemyAI.OnPublicDeath += OnPublicDeath_;
        EnemyAI.OnEnemyDeathByEnemy += OnEnemyDeathByEnemy_;
        EnemyAI.OnAlertHostage += EnemyAI_OnAlertHostage;
        EnemyAI.OnAlertHostageVillan += EnemyAI_OnAlertHostageVillan;

        LevelController.OnAlertTarget += OnAlertTarget;

        DamageManager.OnHitted += OnHitted;
        DamageManager.bigEnemyOnHitted += BigEnemyOnHitted;
        EnemyHealth.OnEnemyHit += OnEnemyHit;
        EnemyHealth.onBigEnemyHit += onBigEnemyHit;
        // BreakableWithPerson shares the OnHitted handler, so its event signature must match
        // DamageManager.OnHitted.
        BreakableWithPerson.OnEnemyHit += OnHitted;
        SplineMoveEvents.OnPhoneCall += SplineMoveEvents_OnPhoneCall;
    }

    void OnDisable ()
    {

        EnemyAI.OnStartMove -= OnStartMove;
        EnemyAI.OnPauseMove -= OnPauseMove;
        EnemyAI.OnResumeMove -= OnResumeMove;
        EnemyAI.OnStopMove -= OnStopMove;
        EnemyAI.OnChangeSpeed -= OnChangeSpeed;
        EnemyAI.OnEnemyDeath -= OnEnemyDeath_;
        EnemyAI.OnPublicDeath -= OnPublicDeath_;
        EnemyAI.OnEnemyDeathByEnemy -= OnEnemyDeathByEnemy_;
        EnemyAI.OnAlertHostage -= EnemyAI_OnAlertHostage;
        EnemyAI.OnAlertHostageVillan -= EnemyAI_OnAlertHostageVillan;

        LevelController.OnAlertTarget -= OnAlertTarget;

        DamageManager.OnHitted -= OnHitted;
        DamageManager.bigEnemyOnHitted -= BigEnemyOnHitted;
        EnemyHealth.OnEnemyHit -= OnEnemyHit;
        EnemyHealth.onBigEnemyHit -= onBigEnemyHit;
        BreakableWithPerson.OnEnemyHit -= OnHitted;
        SplineMoveEvents.OnPhoneCall -= SplineMoveEvents_OnPhoneCall;
    }

    /// <summary>
    /// A disabled splineMove is re-enabled before StartMove. The sender must carry splineMove on
    /// the same GameObject.
    /// </summary>
    void OnStartMove (MonoBehaviour obj)
    {
        if (obj.GetComponent<splineMove> ().enabled == false) {
            obj.GetComponent<splineMove> ().enabled = true;
        }
        obj.GetComponent<splineMove> ().StartMove ();
    }

    void OnPauseMove (MonoBehaviour obj)
    {
        obj.GetComponent<splineMove> ().Pause ();
    }

    void OnResumeMove (MonoBehaviour obj)
    {
        obj.GetComponent<splineMove> ().Resume ();
    }

    void OnStopMove (MonoBehaviour obj)
    {
        obj.GetComponent<splineMove> ().Stop ();
    }

    void OnChangeSpeed (MonoBehaviour obj, float speed)
    {
        obj.GetComponent<splineMove> ().ChangeSpeed (speed);
    }

    void OnEnemyDeath_ ()
    {
        if (OnEnemyDeath != null) {
            OnEnemyDeath.Invoke ();
        }
    }

    void OnPublicDeath_ ()
    {
        if (OnPublicDeath != null) {
            OnPublicDeath.Invoke ();
        }
    }

    void OnEnemyDeathByEnemy_ ()
    {
        if (OnEnemyDeathByEnemy != null) {
            OnEnemyDeathByEnemy.Invoke ();
        }
    }

    void EnemyAI_OnAlertHostage ()
    {
        if (OnAlertHostage != null) {
            OnAlertHostage.Invoke ();
        }
    }

    void EnemyAI_OnAlertHostageVillan ()
    {
        if (OnAlertHostageVillan != null) {
            OnAlertHostageVillan.Invoke ();
        }
    }

    void OnAlertTarget (Transform obj)
    {
        // Both log lines and the check need an EnemyAI on obj.
        Debug.Log ("(obj.GetComponent<EnemyAI> (): " + obj.GetComponent<EnemyAI> ());
        Debug.Log ("obj.GetComponent<EnemyAI> ().currentState: " + obj.GetComponent<EnemyAI> ().currentState);
        // A dead enemy is not switched back into alert.
        if (obj.GetComponent<EnemyAI> ().currentState != EnemyAI.State.death) {
            obj.GetComponent<EnemyAI> ().ChangeState (EnemyAI.State.alert);
        }
    }

    void OnHitted (Transform obj, bool isHeadShot, bool isBodyShot, Vector3 attackDir, Vector3 attackerPos)
    {
        // An ordinary hit kills in one shot regardless of where it lands.
        // A body already dead is not killed and counted again.
        if (obj.GetComponent<EnemyAI> ().currentState == EnemyAI.State.death) {
            return;
        }
        // ChangeState runs EnemyAI.Death synchronously, so its death events pass through
        // OnEnemyDeath_ and the others before TurnOffShooting runs.
        obj.GetComponent<EnemyAI> ().ChangeState (EnemyAI.State.death);
        obj.GetComponent<TurnOffComponents> ().TurnOffShooting ();
        // A headshot takes priority over a body shot. With neither flag set, the enemy still dies
        // but no sound or display event fires.
        if (isHeadShot) {
            SoundManager.PlayFX (SoundManager.FX.HeadShot);
            SessionManager.noOfHeadshots++;
            if (ShowHeadShot != null) {
                ShowHeadShot.Invoke ();
            }
        } else if (isBodyShot) {
            SoundManager.PlayFX (SoundManager.FX.BodyShot);
            if (ShowBodyShot != null) {
                ShowBodyShot.Invoke ();
            }
        }
    }

    /// <summary>
    /// Each big-enemy hit deals a fixed 100. With totalHealth 300, health goes 200, 100, 0, and the
    /// third hit triggers death in onBigEnemyHit through EnemyHealth's event.
    /// </summary>
    void BigEnemyOnHitted (Transform obj, bool isHeadShot, bool isBodyShot, Vector3 attackDir, Vector3 attackerPos)
    {
        obj.GetComponent<EnemyHealth> ().Damage (100, obj, isHeadShot, isBodyShot, attackDir, attackerPos);
    }

    /// <summary>
    /// Only logs. Damage through the plain overload never kills from here.
    /// </summary>
    void OnEnemyHit (MonoBehaviour obj, float val)
    {
        Debug.Log ("OnEnemyHit ()");
    }

    void onBigEnemyHit (MonoBehaviour enemyHealth, float val, Transform obj, bool isHeadShot, bool isBodyShot, Vector3 attackDir, Vector3 attackerPos)
    {
        Debug.Log ("onBigEnemyHit ()");
        Debug.Log ("val  is: " + val);
        // Sends death once, on the first hit at or below zero; hits on the body after that do
        // nothing.
        if (val <= 0 && obj.GetComponent<EnemyAI> ().currentState != EnemyAI.State.death) {
            obj.GetComponent<EnemyAI> ().ChangeState (EnemyAI.State.death);
            obj.GetComponent<TurnOffComponents> ().TurnOffShooting ();
            if (isHeadShot) {
                SoundManager.PlayFX (SoundManager.FX.HeadShot);
                SessionManager.noOfHeadshots++;
                if (ShowHeadShot != null) {
                    ShowHeadShot.Invoke ();
                }
            } else if (isBodyShot) {
                SoundManager.PlayFX (SoundManager.FX.BodyShot);
                if (ShowBodyShot != null) {
                    ShowBodyShot.Invoke ();
                }
            }
        }
    }

    void SplineMoveEvents_OnPhoneCall (MonoBehaviour obj)
    {
        // Idle only changes the animation, so no movement event is raised by this switch.
        obj.GetComponent<EnemyAI> ().ChangeState (EnemyAI.State.idle);
        if (OnPhoneCall != null) {
            OnPhoneCall.Invoke ();
        }
    }
}
