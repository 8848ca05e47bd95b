/*
 * Each frame, sets this object's local rotation to the main camera's world rotation, when a main
 * camera exists.
 */
using UnityEngine;

namespace Jalnolin.Player.Environment
{
    public class EnvironmentCamera : MonoBehaviour
    {
        private void Update()
        {
            if(Camera.main == null) return;
            transform.localRotation = Camera.main.transform.rotation;
        }
    }
}
