/*
 * Runs one enemy's behaviour as a state machine: ChangeState saves the old state, stores the new
 * one and dispatches to a per-state method. That method plays either a legacy Animation clip or,
 * when none is assigned, a single Animator bool. Movement is not done here. The class raises
 * static start, pause, resume, stop and speed events carrying itself, which a listener turns into
 * path-follower calls. Dying raises static death and hostage events and schedules the enemy's
 * parent objects for destruction. Start can queue one delayed switch to otherPoseState, which
 * alert and death cancel.
 */
using System.Collections;
using UnityEngine;

public class EnemyAI:MonoBehaviour
{
    /// <summary>
    /// When animation_ is assigned it wins over animator_ in every per-state method that checks.
    /// Alert, Fire, Hostage, HostageVillan and the shouldNotDie death branch use animation_ without
    /// that check.
    /// </summary>
    public Animation animation_;
    public Animator animator_;

    public enum State
    {
        /// <summary>
        /// Setting none makes ChangeStateAnimation return at once, so the state changes but no
        /// animation or movement event follows.
        /// </summary>
        idle,
        walk,
        run,
        alert,
        death,
        fire,
        hostage,
        hostageVillan,
        comingOutside,
        none
    }

    public State currentState;

    /// <summary>
    /// Each prefix is used both as a legacy clip name and as an Animator bool parameter name,
    /// depending on which component drives the enemy.
    /// </summary>
    public string idlePrefix;
    public string walkPrefix;
    public string runPrefix;
    public string alertPrefix;
    public string deathPrefix;
    public string firePrefix;
    public string hostagePrefix;
    public string hostageVillanPrefix;
    public string comingOutsidePrefix;
    /// <summary>
    /// Passed to OnChangeSpeed when entering walk or run; alert also ends up at runSpeed when it
    /// goes through Run.
    /// </summary>
    public float walkSpeed;
    public float runSpeed;

    public bool debugLog;

    public Transform target;
    public GameObject laserObject;

    /// <summary>
    /// When set, the enemy's parent's parent is treated as the vehicle root, which dying detaches
    /// from.
    /// </summary>
    public bool isOnVehicle;
    public Animation vehicleAnimationModel;
    /// <summary>
    /// A value above zero makes Start launch NextPose. Alert, Death and DeathByEnemy stop that
    /// coroutine so a late pose switch cannot override them.
    /// </summary>
    public float initialDelayForOtherPose;
    public State otherPoseState;
    Coroutine otherPoseCo;

    /// <summary>
    /// Written only by OnChangeState. Alert and Death read it to choose which variant to run.
    /// </summary>
    State previousState;
    /// <summary>
    /// When true, Death reports dieMessage, plays the clip and returns early, skipping the normal
    /// death events, hostage alerts and destruction.
    /// </summary>
    public bool shouldNotDie;
    public string dieMessage;

    /// <summary>
    /// When assigned, Death performs neither the delayed destruction nor the death animation.
    /// </summary>
    public Transform deadReplacement;
    Transform dead;

    /// <summary>
    /// Checked and set only by DeathByEnemy; the Death state path does not use it.
    /// </summary>
    public bool isDied;

    public delegate void EnemyDeath ();

    public delegate void EnemyDeathReason (string reason);

    public delegate void EnemyDeathByEnemy ();

    public delegate void PublicDeath ();

    /// <summary>
    /// Static, so every EnemyAI raises the same events and listeners receive no sender for these
    /// death events.
    /// </summary>
    public static event EnemyDeath OnEnemyDeath;

    public static event EnemyDeathReason OnEnemyDeathReason;

    public static event EnemyDeathByEnemy OnEnemyDeathByEnemy;

    public static event PublicDeath OnPublicDeath;


    /// <summary>
    /// The movement delegates carry the raising component so a listener can find the path follower
    /// on the same GameObject.
    /// </summary>
    public delegate void StartMove (MonoBehaviour obj);

    public delegate void PauseMove (MonoBehaviour obj);

    public delegate void ResumeMove (MonoBehaviour obj);

    public delegate void StopMove (MonoBehaviour obj);

    public delegate void ChangeSpeed (MonoBehaviour obj, float speed);


    public static event StartMove OnStartMove;

    public static event PauseMove OnPauseMove;

    public static event ResumeMove OnResumeMove;

    public static event StopMove OnStopMove;

    public static event ChangeSpeed OnChangeSpeed;

    public delegate void AlertHostage ();

    public delegate void AlertHostageVillan ();

    public static event AlertHostage OnAlertHostage;

    public static event AlertHostageVillan OnAlertHostageVillan;

    /// <summary>
    /// NextPose is queued before the first ChangeStateAnimation, so the inspector's starting state
    /// plays now and the delayed switch follows later.
    /// </summary>
    void Start ()
    {
        if (initialDelayForOtherPose > 0) {
            otherPoseCo = StartCoroutine (NextPose ());
        }
        ChangeStateAnimation ();
    }


    /// <summary>
    /// Only while firing at an assigned target does the enemy turn to face it, once per frame.
    /// </summary>
    void Update ()
    {
        if (currentState == State.fire && target) {
            transform.LookAt (target);
        }
    }

    /// <summary>
    /// ChangeState records the current state as previous, so two calls in a row toggle. For
    /// example, walk then alert, then this call returns to walk and previousState becomes alert.
    /// </summary>
    void PlayPreviousState ()
    {
        ChangeState (previousState);
    }

    /// <summary>
    /// previousState must be saved before currentState is overwritten, because Alert and Death read
    /// it during ChangeStateAnimation. Re-entering the same state replays it and sets previousState
    /// to that same state.
    /// </summary>
    void OnChangeState (State st)
    {

        previousState = currentState;
        currentState = st;
        ChangeStateAnimation ();
    }
    /// <summary>
    /// Changes the state of the Animation
    /// </summary>

    public void ChangeState (State st)
    {

        OnChangeState (st);
    }

    /// <summary>
    /// For walk and run, the path follower is started and immediately paused. Walk or Run then sets
    /// the speed and resumes it, so motion begins at the correct speed.
    /// </summary>
    void ChangeStateAnimation ()
    {
        Debug.Log ("currentState: " + currentState);
        Debug.Log ("State.comingOutside: " + State.comingOutside);
        if (currentState == State.none) {
            
            return;
        } else if (currentState == State.idle) {
            
            Idle ();
        } else if (currentState == State.walk) {
            
            OnStartMove.Invoke (this);
            OnPauseMove.Invoke (this);
            Walk ();
        } else if (currentState == State.run) {
            OnStartMove.Invoke (this);
            OnPauseMove.Invoke (this);
            Run ();
        } else if (currentState == State.alert) {
            Alert ();
        } else if (currentState == State.death) {
            Death ();
        } else if (currentState == State.fire) {
            Fire ();
        } else if (currentState == State.hostage) {
            Hostage ();
        } else if (currentState == State.hostageVillan) {
            HostageVillan ();
        } else if (currentState == State.comingOutside) {
            Debug.Log ("ComingOutside (): " + currentState);
            ComingOutside ();
        } 
    }

    /// <summary>
    /// Runs once: it waits the delay and then switches state through the normal ChangeState path.
    /// </summary>
    IEnumerator NextPose ()
    {
        yield return new WaitForSeconds (initialDelayForOtherPose);
        ChangeState (otherPoseState);
    }

    void Idle ()
    {
        DebugLog ("Idle ()");
        if (animation_) {
            animation_.Play (idlePrefix);
        } else {
            // Every Animator parameter is set to false first, so only the requested state's bool
            // is left true.
            for (int i = 0; i < animator_.parameterCount; i++) {
                animator_.SetBool (animator_.GetParameter (i).name, false);
            }
            animator_.SetBool (idlePrefix, true);
        }
    }

    void ComingOutside ()
    {
        DebugLog ("ComingOutside ()");
        if (animation_) {
            animation_.Play (comingOutsidePrefix);
        } else {
            for (int i = 0; i < animator_.parameterCount; i++) {
                animator_.SetBool (animator_.GetParameter (i).name, false);
            }
            animator_.SetBool (comingOutsidePrefix, true);
        }
    }

    void Walk ()
    {
        DebugLog ("Walk ()");
        // Speed is set before resuming, so the path follower moves at walkSpeed from its first
        // step.
        OnChangeSpeed.Invoke (this, walkSpeed);
        OnResumeMove.Invoke (this);
        if (animation_) {
            animation_.Play (walkPrefix);
        } else {
            for (int i = 0; i < animator_.parameterCount; i++) {
                animator_.SetBool (animator_.GetParameter (i).name, false);
            }
            animator_.SetBool (walkPrefix, true);
        }
    }

    void Run ()
    {
        DebugLog ("Run ()");
        OnChangeSpeed.Invoke (this, runSpeed);
        OnResumeMove.Invoke (this);
        if (animation_) {
            animation_.Play (runPrefix);
        } else {
            
            for (int i = 0; i < animator_.parameterCount; i++) {
                animator_.SetBool (animator_.GetParameter (i).name, false);
            }
            animator_.SetBool (runPrefix, true);
        }
    }

    /// <summary>
    /// The path follower was already started if the enemy was walking or running; otherwise it is
    /// started here. It is then paused in every case. After a hostageVillan state the alert clip
    /// plays and the enemy stays paused. From any other state Run sets runSpeed, resumes and plays
    /// the run animation.
    /// </summary>
    void Alert ()
    {
        DebugLog ("Alert ()");
        if (otherPoseCo != null) {
            StopCoroutine (otherPoseCo);
        }
        if (previousState != State.walk && previousState != State.run) {
            OnStartMove.Invoke (this); 
        }
        OnPauseMove.Invoke (this);
        if (previousState == State.hostageVillan) {
            animation_.Play (alertPrefix);
        } else {
            
            Run ();
        }
    }

    /// <summary>
    /// Movement and muzzle effects stop before anything else. A name containing "SoldierBadNPC"
    /// raises OnEnemyDeath, and any other name raises OnPublicDeath. A dying hostage then alerts
    /// the villain listeners and a dying hostage villain alerts the hostage listeners. Finally the
    /// body is scheduled for destruction after 5 seconds.
    /// </summary>
    void Death ()
    {
        DebugLog ("Death ()");
        if (otherPoseCo != null) {
            StopCoroutine (otherPoseCo);
        }
        OnStopMove.Invoke (this);
        if (GetComponent<MuzzleHandler> ()) {
            GetComponent<MuzzleHandler> ().StopMuzzle ();
        }
        if (shouldNotDie) {
            if (OnEnemyDeathReason != null) {
                OnEnemyDeathReason.Invoke (dieMessage);
            } 
            if (isOnVehicle) {
                // Clearing the grandparent makes the enemy's parent a scene root, so it leaves the
                // vehicle. A non-kinematic Rigidbody lets physics take over.
                transform.parent.parent = null;
                if (GetComponent<Rigidbody> ()) {
                    GetComponent<Rigidbody> ().isKinematic = false;
                }
            }
            animation_.Play (deathPrefix);
            return;
        } else if (name.Contains ("SoldierBadNPC")) {
            if (OnEnemyDeath != null) {
                OnEnemyDeath.Invoke ();
            }
        } else {
            if (OnPublicDeath != null) {
                OnPublicDeath.Invoke ();
            }
        } 
        if (previousState == State.hostage) {
            if (OnAlertHostageVillan != null) {
                OnAlertHostageVillan.Invoke ();
            }
        } else if (previousState == State.hostageVillan) {
            if (OnAlertHostage != null) {
                OnAlertHostage.Invoke ();
            }
        }
        if (deadReplacement) {
        } else {
            if (isOnVehicle) {
                // The root is captured before detaching, because transform.parent.parent is null
                // afterwards.
                GameObject vehicleRoot = transform.parent.parent.gameObject;
                transform.parent.parent = null;
                vehicleAnimationModel.Play ();
                Destroy (vehicleRoot, 5);
            } else {
                Destroy (transform.parent.gameObject, 5);
            }
        
            if (animation_) {
                animation_.Play (deathPrefix);
            } else {
                for (int i = 0; i < animator_.parameterCount; i++) {
                    animator_.SetBool (animator_.GetParameter (i).name, false);
                }
                animator_.SetBool (deathPrefix, true);
            }
        }
        if (laserObject) {
            laserObject.SetActive (false);
        }
    }

    /// <summary>
    /// Copies world position and rotation from src to dst, then recurses into each child of dst
    /// that has a same-named direct child under src. Unmatched children keep their pose, and their
    /// subtrees are not visited.
    /// </summary>
    static void CopyTransformsRecurse (Transform src, Transform dst)
    {
        dst.position = src.position;
        dst.rotation = src.rotation;

        foreach (Transform child in dst) {
            // Match the transform with the same name
            var curSrc = src.Find (child.name);
            if (curSrc) {
                CopyTransformsRecurse (curSrc, child);
            }
        }

    }

    /// <summary>
    /// Setting isDied before anything else makes repeat calls return immediately. This path stops
    /// movement, raises only OnEnemyDeathByEnemy and plays the death animation. It does not change
    /// currentState and destroys the parent after 5 seconds.
    /// </summary>
    public void DeathByEnemy ()
    {
        if (isDied) {
            return;
        }
        isDied = true;
        DebugLog ("DeathByEnemy ()");
        if (otherPoseCo != null) {
            StopCoroutine (otherPoseCo);
        }
        OnStopMove.Invoke (this);
        if (OnEnemyDeathByEnemy != null) {
            OnEnemyDeathByEnemy.Invoke ();
        }
        if (animation_) {
            animation_.Play (deathPrefix);
        } else {
            for (int i = 0; i < animator_.parameterCount; i++) {
                animator_.SetBool (animator_.GetParameter (i).name, false);
            }
            animator_.SetBool (deathPrefix, true);
        }
        Destroy (transform.parent.gameObject, 5);
    }

    void Fire ()
    {
        DebugLog ("Fire ()");
        animation_.Play (firePrefix);
        // MonoBehaviour.Invoke finds the method by its string name, so renaming ActivateLaser
        // silently stops the call.
        Invoke ("ActivateLaser", 2.5f);
    }

    void ActivateLaser ()
    {
        if (laserObject) {
            // laserObject must carry a LaserScopeCSharp component for this call to succeed.
            laserObject.GetComponent<LaserScopeCSharp> ().ResetTarget ();
        }
    }

    void Hostage ()
    {
        DebugLog ("Hostage ()");
        animation_.Play (hostagePrefix);
    }

    void HostageVillan ()
    {
        DebugLog ("HostageVillan ()");
        animation_.Play (hostageVillanPrefix);
    }

    /// <summary>
    /// Alert maps to runPrefix because alert usually plays the run animation, even when it actually
    /// played alertPrefix. States other than idle, walk, run and alert return a single space.
    /// </summary>
    public string GetCurrentAnimationName ()
    {
        if (currentState == State.idle) {
            return idlePrefix;
        }
        if (currentState == State.walk) {
            return walkPrefix;
        }
        if (currentState == State.run || currentState == State.alert) {
            return runPrefix;
        }
        return " ";
    }

    /// <summary>
    /// Messages are written only while debugLog is enabled.
    /// </summary>
    void DebugLog (string str)
    {
        if (debugLog) {
            Debug.Log (str);
        }
    }
}
