/*
 * Launches a rocket after it has been on screen for a set time, lifts it with its flames shown
 * until it passes a height, and puts it back at its start once it leaves view. Awake records the
 * start position, the visibility callbacks set a flag and restart the timer, and Update moves
 * through the Init, Launching and End states. Only OnBecameInvisible, and only in End, returns the
 * rocket to Init.
 */
using UnityEngine;

namespace Jalnolin.Player.Environment
{
    public class EarthRocket : MonoBehaviour
    {
        [SerializeField] private GameObject flames;
        [SerializeField] private float speed = 1;
        [SerializeField] private float timeFromVisibilityToLaunch = 2;
        [SerializeField] private float maxYPosition = 100;
        
        private enum RocketState
        {
            Init,
            Launching,
            End
        };

        private bool isVisible = false;
        /// <summary>
        /// Seconds of visibility, counted only in Init. With the default of 2, the launch comes on
        /// the first frame after more than 2 seconds on screen.
        /// </summary>
        private float visibilityTimer;

        private Vector3 initPosition;
        private RocketState rocketState;
        
        private void Awake()
        {
            initPosition = transform.position;
            flames.SetActive(false);
        }

        private void Launch()
        {
            rocketState = RocketState.Launching;
            flames.SetActive(true);
        }

        private void ResetLaunch()
        {
            rocketState = RocketState.Init;
            transform.position = initPosition;
            flames.SetActive(false);
        }

        private void OnBecameVisible()
        {
            isVisible = true;
            visibilityTimer = 0;
        }

        /// <summary>
        /// A rocket that leaves view while still Launching keeps rising to End, then waits there
        /// for the next becoming-invisible event before it is reset.
        /// </summary>
        private void OnBecameInvisible()
        {
            isVisible = false;
            if (rocketState == RocketState.End)
            {
                ResetLaunch();
            }
        }

        private void Update()
        {
            switch (rocketState)
            {
                case RocketState.Init:
                    if (isVisible)
                    {
                        visibilityTimer += Time.deltaTime;
                        if (visibilityTimer > timeFromVisibilityToLaunch)
                        {
                            Launch();
                        }
                    }
                    break;
                case RocketState.Launching:
                    transform.position += Vector3.up * speed * Time.deltaTime;
                    if (transform.position.y > maxYPosition )
                    {
                        rocketState = RocketState.End;
                    }
                    break;
                
                default:
                    break;
            }
        }
    }
}
