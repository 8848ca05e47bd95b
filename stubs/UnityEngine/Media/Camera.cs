// Stand-in for Unity's Camera: its projection settings and target texture, and the screen-to-ray
// and world-to-screen math of a pinhole or orthographic camera. Nothing is rendered.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public RenderTexture targetTexture { get; set; }

        // The layers the camera draws (bit 1 << layer); every layer by default.
        public int cullingMask { get; set; } = -1;

        // Unity's main camera is the enabled one tagged "MainCamera"; here it is the first active,
        // enabled camera that draws to the screen, not into a texture.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.targetTexture == null)
                        return camera;
                }
                return null;
            }
        }

        // The ray starts on the near plane, at the screen point given in pixels from the bottom
        // left of the target texture (or the screen).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float width = targetTexture != null ? targetTexture.width : Screen.width;
            float height = targetTexture != null ? targetTexture.height : Screen.height;
            float x = pos.x / width * 2f - 1f;
            float y = pos.y / height * 2f - 1f;
            Vector3 forward = transform.rotation * Vector3.forward;
            Vector3 right = transform.rotation * Vector3.right;
            Vector3 up = transform.rotation * Vector3.up;

            if (orthographic)
            {
                Vector3 origin = transform.position + forward * nearClipPlane
                    + right * (x * orthographicSize * width / height) + up * (y * orthographicSize);
                return new Ray(origin, forward);
            }

            float tan = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 direction = forward + right * (x * tan * width / height) + up * (y * tan);
            return new Ray(transform.position + direction * nearClipPlane, direction.normalized);
        }

        // x and y from 0 to 1 across the view (bottom left 0), z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float aspect = targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;
            Vector3 local = transform.InverseTransformPoint(position);
            float halfHeight = orthographic ? orthographicSize : local.z * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(0.5f + local.x / (halfHeight * aspect) * 0.5f, 0.5f + local.y / halfHeight * 0.5f, local.z);
        }

        // In pixels from the bottom left of the target texture (or the screen).
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            float width = targetTexture != null ? targetTexture.width : Screen.width;
            float height = targetTexture != null ? targetTexture.height : Screen.height;
            return new Vector3(viewport.x * width, viewport.y * height, viewport.z);
        }
    }
}
