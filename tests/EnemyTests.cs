/*
 * Drives enemy behaviour in a loaded scene. Each test starts play, takes numbered enemies, and
 * pushes them through ChangeState, shots or stepped engine time. It then checks clips, path
 * movement, health, session counters and events. Handlers added to static EnemyManager events are
 * removed in a finally block, so a failed assertion cannot leave them attached.
 */
using System.Linq;
using SWS;
using UnityEngine;
using Xunit;

public class EnemyTests : SceneTest
{
    [Fact]
    public void PosesPlayTheirClipAndAnswerTheirName ()
    {
        Play ();
        EnemyAI enemy = Enemy (1);
        Assert.True (enemy.animation_.IsPlaying ("walk"));
        Assert.Equal ("walk", enemy.GetCurrentAnimationName ());
        enemy.ChangeState (EnemyAI.State.idle);
        Assert.True (enemy.animation_.IsPlaying ("idle"));
        Assert.Equal ("idle", enemy.GetCurrentAnimationName ());
        enemy.ChangeState (EnemyAI.State.alert);
        Assert.True (enemy.animation_.IsPlaying ("run"));
        Assert.Equal ("run", enemy.GetCurrentAnimationName ());
        enemy.ChangeState (EnemyAI.State.hostage);
        // The hostage state is expected to report a single space as its clip name.
        Assert.Equal (" ", enemy.GetCurrentAnimationName ());
    }

    [Fact]
    public void AnAnimatorHasExactlyOnePoseSet ()
    {
        Play ();
        EnemyAI enemy = Enemy (1);
        // With the Animation removed and an Animator given four bool parameters, the enemy takes
        // its Animator path. Going from run to idle must leave only idle set.
        enemy.animation_ = null;
        enemy.animator_ = enemy.gameObject.AddComponent<Animator> ();
        foreach (string pose in new[] { "idle", "walk", "run", "death" }) {
            enemy.animator_.AddParameter (pose);
        }
        enemy.ChangeState (EnemyAI.State.run);
        enemy.ChangeState (EnemyAI.State.idle);
        Assert.True (enemy.animator_.GetBool ("idle"));
        Assert.False (enemy.animator_.GetBool ("run"));
        Assert.False (enemy.animator_.GetBool ("walk"));
        // Killed by another enemy, it plays death on its Animator and goes 5 s later.
        enemy.DeathByEnemy ();
        Assert.True (enemy.animator_.GetBool ("death"));
        Assert.False (enemy.animator_.GetBool ("idle"));
        // Stepping 5.1 s lands past the five-second removal. Unity's bool conversion on a
        // destroyed object is false, so Assert.False passes.
        Engine.Step (5.1);
        Assert.False (enemy);
    }

    [Fact]
    public void TheOtherPoseComesAfterItsDelayUnlessAnAlertCancelsIt ()
    {
        Scenes.Gameplay ();
        // Both enemies wait 2 s for the idle pose. At 1.9 s enemy 1 still walks. By 2.1 s it
        // idles, while enemy 2, alerted in between, stays alert.
        Enemy (1).initialDelayForOtherPose = Enemy (2).initialDelayForOtherPose = 2;
        Enemy (1).otherPoseState = Enemy (2).otherPoseState = EnemyAI.State.idle;
        Engine.Step (1.9);
        Assert.Equal (EnemyAI.State.walk, Enemy (1).currentState);
        Enemy (2).ChangeState (EnemyAI.State.alert);
        Engine.Step (0.2);
        Assert.Equal (EnemyAI.State.idle, Enemy (1).currentState);
        Assert.Equal (EnemyAI.State.alert, Enemy (2).currentState);
    }

    [Fact]
    public void EnemiesWalkRunAndStopAlongTheirPath ()
    {
        Play ();
        EnemyAI enemy = Enemy (1);
        splineMove move = enemy.GetComponent<splineMove> ();
        Engine.Step (1);
        Assert.Equal (enemy.walkSpeed, move.speed);
        // The path starts at z = 60, as the last check shows. One second of walking ends about 2
        // units on, and one second after the run restarts at 60 ends about 6 units on.
        Assert.InRange (enemy.transform.position.z, 57.8f, 58f);
        // A run starts the path again, at the run speed.
        enemy.ChangeState (EnemyAI.State.run);
        Engine.Step (1);
        Assert.InRange (enemy.transform.position.z, 53.8f, 54f);
        // Death must freeze the follower, so the position range holds a second later.
        enemy.ChangeState (EnemyAI.State.death);
        Engine.Step (1);
        Assert.InRange (enemy.transform.position.z, 53.8f, 54f);
        // A walk on a switched-off follower switches it on and starts the path again.
        move.enabled = false;
        enemy.ChangeState (EnemyAI.State.walk);
        Assert.True (move.enabled);
        Assert.Equal (60, enemy.transform.position.z);
    }

    [Fact]
    public void AHeadShotKillsTurnsOffShootingAndIsCounted ()
    {
        Play ();
        EnemyAI enemy = Enemy (1);
        // Shoot with default arguments counts as a head shot; Shoot(x, false, true) is the body
        // shot.
        Shoot (enemy);
        Assert.Equal (EnemyAI.State.death, enemy.currentState);
        Assert.True (enemy.animation_.IsPlaying ("death"));
        Assert.False (enemy.GetComponent<MuzzleHandler> ().enabled);
        Assert.False (Shown ("muzzleFlash"));
        Assert.Equal (1, SessionManager.noOfHeadshots);
        Assert.True (Sound ("headShot").isPlaying);
        Assert.True (Shown ("headShotBar"));
        Assert.False (Shown ("bodyShotBar"));
        // A shot at the body is not a second kill.
        Shoot (enemy);
        Assert.Equal (1, SessionManager.noOfHeadshots);
        Assert.Equal (1, SessionManager.enemyDeathCount);
    }

    [Fact]
    public void ABodyShotKillsWithoutAHeadshot ()
    {
        Play ();
        Shoot (Enemy (1), false, true);
        Assert.Equal (EnemyAI.State.death, Enemy (1).currentState);
        Assert.Equal (0, SessionManager.noOfHeadshots);
        Assert.True (Sound ("bodyShot").isPlaying);
        Assert.False (Sound ("headShot").isPlaying);
        Assert.True (Shown ("bodyShotBar"));
    }

    [Fact]
    public void AShotThroughGlassBreaksItAndHitsThePersonBehind ()
    {
        Play ();
        BreakableWithPerson glass = new GameObject ("Glass").AddComponent<BreakableWithPerson> ();
        glass.person = Enemy (2).transform;
        // The glass must deactivate and pass the hit to its assigned person, who dies and counts
        // as one head shot.
        glass.Hit (true, false, new Vector3 (0, 0, 1), new Vector3 ());
        Assert.True (Sound ("glassBreak").isPlaying);
        Assert.False (glass.gameObject.activeSelf);
        Assert.Equal (EnemyAI.State.death, Enemy (2).currentState);
        Assert.Equal (1, SessionManager.noOfHeadshots);
    }

    [Fact]
    public void ABigEnemyLoses100AHitAndDiesAtZero ()
    {
        Play ();
        EnemyAI big = Scenes.Enemy ("SoldierBadNPCBig", null, Enemy (1).GetComponent<splineMove> ().pathContainer, true);
        EnemyHealth health = big.GetComponent<EnemyHealth> ();
        // One frame runs before the big enemy is first shot.
        Engine.Step (0);
        Shoot (big);
        Shoot (big, false, true);
        // After two hits, 100 health reads as a 1/3 bar, so each hit costs 100 from 300. The third
        // hit kills, yet noOfHeadshots is 1, so only the killing head shot counts.
        Assert.Equal (100, health.health);
        Assert.Equal (1f / 3, health.healthBarFiller.fillAmount, 3);
        Assert.Equal (EnemyAI.State.walk, big.currentState);
        Shoot (big);
        Assert.Equal (0, health.healthBarFiller.fillAmount);
        Assert.Equal (EnemyAI.State.death, big.currentState);
        Assert.Equal (1, SessionManager.noOfHeadshots);
    }

    [Fact]
    public void DeathsRaiseTheirEventsAndTheBodyGoesFiveSecondsLater ()
    {
        Play ();
        int publicDeaths = 0;
        EnemyManager.PublicDeath onPublic = () => publicDeaths++;
        EnemyManager.OnPublicDeath += onPublic;
        try {
            EnemyAI civilian = Scenes.Enemy ("Civilian", null, Enemy (1).GetComponent<splineMove> ().pathContainer);
            Engine.Step (0);
            civilian.ChangeState (EnemyAI.State.death);
            Shoot (Enemy (1));
            // The civilian's death raises one public-death event, while only enemy 1's death adds
            // to enemyDeathCount.
            Assert.Equal (1, publicDeaths);
            Assert.Equal (1, SessionManager.enemyDeathCount);
            Engine.Step (4.9);
            // At 4.9 s enemy 1 is still in the scene. At 5.1 s the search includes inactive
            // objects, which shows enemy 1 was destroyed, not just hidden.
            Assert.True (Enemy (1).transform.parent);
            Engine.Step (0.2);
            Assert.False (civilian);
            Assert.Null (Object.FindObjectsOfType<EnemyAI> (true).FirstOrDefault (e => e.name == "SoldierBadNPC1"));
        } finally {
            EnemyManager.OnPublicDeath -= onPublic;
        }
    }

    [Fact]
    public void AnEnemyThatShouldNotDieFailsTheLevelWithItsMessage ()
    {
        UIHandler ui = Play ();
        // A shouldNotDie kill fails the level with dieMessage and adds no death. The body remains
        // after 6 s.
        Enemy (1).shouldNotDie = true;
        Enemy (1).dieMessage = "You killed the informer";
        Shoot (Enemy (1));
        Assert.True (Shown ("levelFailDialogue"));
        Assert.Equal ("You killed the informer", ui.levelFailText.text);
        Assert.Equal (0, SessionManager.enemyDeathCount);
        Engine.Step (6);
        Assert.True (Enemy (1));
    }

    [Fact]
    public void KillingAHostageAlertsTheLivingTargetsAndNotTheDead ()
    {
        Play ();
        Enemy (1).ChangeState (EnemyAI.State.hostage);
        Enemy (2).ChangeState (EnemyAI.State.hostageVillan);
        // Enemy 3 dies first. The alert caused by killing the hostage must skip it, while enemy 2
        // and enemy 4 go alert, enemy 4 at run speed.
        Shoot (Enemy (3));
        Shoot (Enemy (1));
        Assert.Equal (EnemyAI.State.alert, Enemy (2).currentState);
        Assert.True (Enemy (2).animation_.IsPlaying ("alert"));
        Assert.Equal (EnemyAI.State.alert, Enemy (4).currentState);
        Assert.Equal (Enemy (4).runSpeed, Enemy (4).GetComponent<splineMove> ().speed);
        Assert.Equal (EnemyAI.State.death, Enemy (3).currentState);
        Assert.True (Enemy (3).animation_.IsPlaying ("death"));
    }

    [Fact]
    public void APhoneCallStopsTheEnemyToIdle ()
    {
        Play ();
        int calls = 0;
        EnemyManager.PhoneCall onCall = () => calls++;
        EnemyManager.OnPhoneCall += onCall;
        try {
            // Only this one call is counted; the event fires once and leaves the enemy idle.
            Enemy (1).GetComponent<SplineMoveEvents> ().CallOnPhone ();
        } finally {
            EnemyManager.OnPhoneCall -= onCall;
        }
        Assert.Equal (1, calls);
        Assert.Equal (EnemyAI.State.idle, Enemy (1).currentState);
        Assert.True (Enemy (1).animation_.IsPlaying ("idle"));
    }
}
