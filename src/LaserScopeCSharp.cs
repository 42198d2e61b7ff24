/*
 * Turns its object to face target whenever ResetTarget is called.
 */
using UnityEngine;

public class LaserScopeCSharp:MonoBehaviour
{
    public Transform target;

    public void ResetTarget ()
    {
        transform.LookAt (target);
    }
}
