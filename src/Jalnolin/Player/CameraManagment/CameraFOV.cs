/*
 * Every frame, sets the attached camera's field of view as a linear function of the screen's
 * aspect ratio, using two config parameters.
 */
using Jalnolin.Common;
using UnityEngine;

namespace Jalnolin.Player.CameraManagment
{
    [RequireComponent(typeof(Camera))]
    public class CameraFOV : MonoBehaviour
    {
        private Camera m_camera;

        private void Awake()
        {
            m_camera = GetComponent<Camera>();
        }

        private void Update()
        {
            // For example, with parameters 30 and 20 on a 1920×1080 screen, the aspect ratio of
            // 1.78 gives a field of view of about 65.6.
            m_camera.fieldOfView = Config.PlayerCameraFovAParam + Config.PlayerCameraFovBParam * ((float)Screen.width / Screen.height);
        }
    }
}
