// Stand-in for the Simple Waypoint System (SWS) asset; it is not that asset. A splineMove moves its
// transform along its PathManager's waypoints at its speed, in straight lines from point to point.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 5;
        int next;
        bool moving, paused;

        /// <summary>
        /// Starts again from the first waypoint.
        /// </summary>
        public void StartMove ()
        {
            transform.position = pathContainer.waypoints [0].position;
            next = 1;
            moving = true;
            paused = false;
        }

        public void Pause ()
        {
            paused = true;
        }

        public void Resume ()
        {
            paused = false;
        }

        public void Stop ()
        {
            moving = false;
        }

        public void ChangeSpeed (float value)
        {
            speed = value;
        }

        void Update ()
        {
            if (!moving || paused) {
                return;
            }
            if (next >= pathContainer.waypoints.Length) {
                moving = false;
                return;
            }
            Vector3 target = pathContainer.waypoints [next].position;
            transform.LookAt (pathContainer.waypoints [next]);
            transform.position = Vector3.MoveTowards (transform.position, target, speed * Time.deltaTime);
            if ((target - transform.position).magnitude == 0) {
                next++;
            }
        }
    }
}
