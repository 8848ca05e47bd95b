/*
 * Lets the mouse steer the camera once StartController has turned its animator off. While the
 * right button is held, mouse movement moves a look-at target inside a configured rectangle at
 * depth z, and the camera turns toward it. When the button is released, the rotation eases back
 * toward the book camera's rotation every frame.
 */
using Jalnolin.Common;
using UnityEngine;

namespace Jalnolin.Player.CameraManagment
{
    public class MouseLook : MonoBehaviour
    {
        [SerializeField]
        private float z = 0;
        [SerializeField]
        private float minYRotation = 0;
        [SerializeField]
        private float maxYRotation = 0;
        [SerializeField]
        private float minXRotation = 0;
        [SerializeField]
        private float maxXRotation = 0;
        [SerializeField]
        private Animator cameraAnimator;
        [SerializeField]
        private Transform bookCameraTransform;
        [SerializeField]
        private Transform cameraLookAtTarget;
        [SerializeField]
        private float sensitivityX = 0.01f;
        [SerializeField]
        private float sensitivityY = 0.01f;

        private bool rightMouseDown = false;

        private float horizontal = 0;
        private float vertical = 0;

        public void StartController()
        {
            cameraAnimator.enabled = false;
        }

        void Update()
        {           
            // While the animator is enabled it controls the camera, so mouse input is ignored.
            if(cameraAnimator.enabled)
            {
                return;
            }

            if (Input.GetMouseButtonDown(1))
            {
                // Every press starts the target at the middle of the range on both axes.
                horizontal = 0.5f;
                vertical = 0.5f;
                rightMouseDown = true;
            }
            if (Input.GetMouseButtonUp(1))
            {
                rightMouseDown = false;
            }

            if (rightMouseDown)
            {
                RotateCamera();
            }
            else
            {
                // Closes a share of the gap each frame (about 8% at 60 fps), so the return slows
                // down as it gets close.
                transform.rotation = Quaternion.Lerp(transform.rotation, bookCameraTransform.rotation, Time.deltaTime * 5);
            }
        }

        void RotateCamera()
        {
            horizontal += Input.GetAxis("Mouse X") * sensitivityX;
            vertical += Input.GetAxis("Mouse Y") * sensitivityY;

            // Clamping to 0–1 keeps the target between min and max. For example, horizontal 0.5
            // with min -2 and max 2 puts the target at x 0.
            horizontal = Mathf.Clamp(horizontal, 0f, 1f);
            vertical = Mathf.Clamp(vertical, 0f, 1f);

            cameraLookAtTarget.position = new Vector3(Mathf.Lerp(minXRotation, maxXRotation, horizontal), Mathf.Lerp(minYRotation, maxYRotation, vertical), z);
            transform.LookAt(cameraLookAtTarget);
        }
    }
}
