/*
 * Spawns enemies continuously for a free-play mode. Prefabs and paths are cycled round-robin, and
 * enemies keep spawning at spawnTimeForNextEnemy intervals while fewer than maxEnemies are alive
 * and escapes have not reached maxEscapeEnemies. EnemyDied lowers the live count and restarts
 * spawning.
 */
using System.Collections;
using SWS;
using UnityEngine;

public class FreeMode:MonoBehaviour
{
    public Transform[] enemies;
    public PathManager[] paths;
    public int enemyIndex;
    public int pathIndex;
    public int currentEnemies;
    public int maxEnemies;
    public int escapeEnemies;
    public int maxEscapeEnemies;
    public float spawnTimeForNextEnemy;

    Coroutine generateCo;
    // Use this for initialization
    void Start ()
    {
        enemyIndex = pathIndex = 0;
    }

    /// <summary>
    /// True only when escapeEnemies equals maxEscapeEnemies minus one. For example, with a maximum
    /// of 5, the count of 4 returns true and 5 returns false.
    /// </summary>
    public bool isGameFail ()
    {
        if (escapeEnemies != maxEscapeEnemies - 1) {
            return false;
        }
        return true;
    }

    public void IncrementEscapeEnemies ()
    {
        escapeEnemies++;
    }

    public void EnemyDied ()
    {
        currentEnemies--;
        GenerateEnemies ();
    }

    public void GenerateEnemies ()
    {
        // Stopping the previous loop keeps a single spawner coroutine running.
        if (generateCo != null) {
            StopCoroutine (generateCo);
        }
        generateCo = StartCoroutine (GenerateThem ());
    }

    IEnumerator GenerateThem ()
    {
        while (currentEnemies < maxEnemies && escapeEnemies != maxEscapeEnemies) {
            Transform t = Instantiate (enemies [enemyIndex]);
            enemyIndex++;
            if (enemyIndex == enemies.Length) {
                enemyIndex = 0;
            }
            // The path is assigned to the first child's splineMove before the enemy is activated.
            t.GetChild (0).GetComponent<splineMove> ().pathContainer = paths [pathIndex];
            pathIndex++;
            if (pathIndex == paths.Length) {
                pathIndex = 0;
            }
            t.gameObject.SetActive (true);
            currentEnemies++;
            yield return new WaitForSeconds (spawnTimeForNextEnemy);
        }
    }
}
