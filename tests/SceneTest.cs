using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine and session, and builds its scenes with the example's
/// builders, as the game loads them.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest ()
    {
        Engine.Reset ();
        Engine.loadScene = Scenes.Load;
        SessionManager.Reset ();
        SessionManager.currentLevel = SessionManager.levelFailCount = 0;
        SessionManager.isFreeMode = SessionManager.isTutorial = false;
    }

    /// <summary>
    /// Loads the gameplay scene of a level and runs its first frame.
    /// </summary>
    protected static UIHandler Play (int level = 0, bool free = false)
    {
        SessionManager.currentLevel = level;
        SessionManager.isFreeMode = free;
        Load (2);
        return Object.FindObjectOfType<UIHandler> ();
    }

    /// <summary>
    /// Loads a scene as the game does and runs its first frame.
    /// </summary>
    protected static void Load (int scene)
    {
        SceneManager.LoadScene (scene);
        Engine.Step (0);
    }

    protected static EnemyAI Enemy (int i)
    {
        return Object.FindObjectsOfType<EnemyAI> (true).First (e => e.name == "SoldierBadNPC" + i);
    }

    protected static GameObject Named (string name)
    {
        return Object.FindObjectsOfType<Transform> (true).First (t => t.name == name).gameObject;
    }

    protected static bool Shown (string name)
    {
        return Named (name).activeInHierarchy;
    }

    protected static AudioSource Sound (string name)
    {
        return Named (name).GetComponent<AudioSource> ();
    }

    protected static void Shoot (EnemyAI enemy, bool head = true, bool body = false)
    {
        enemy.GetComponent<DamageManager> ().Hit (head, body, new Vector3 (0, 0, 1), new Vector3 ());
    }
}
