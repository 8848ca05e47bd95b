using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalnolin.Host
{
    /// <summary>
    /// The person's mouse over the 3D scene, where the UI's pointer events do not reach: the
    /// screen point where an object shows, and presses of a button there over frames, which the
    /// code reads through Input. An object shows through Camera.main, or, when a camera draws it
    /// into a texture, at the place of that texture on a drawn mesh. The meshes here are unit quads
    /// in their local x-y plane, each showing its material's part of the texture.
    /// </summary>
    public static class Mouse
    {
        /// <summary>
        /// True for an object of the 3D scene: one without a RectTransform or pointer handlers
        /// (on it or its parents), or one on a layer a camera draws into a texture (a page element
        /// of the reader).
        /// </summary>
        public static bool InWorld(GameObject target)
        {
            if (!(target.transform is RectTransform))
            {
                for (Transform t = target.transform; t != null; t = t.parent)
                {
                    if (t.GetComponent<IEventSystemHandler>() != null)
                        return false;
                }
                return true;
            }
            foreach (Camera camera in Object.FindObjectsOfType<Camera>())
            {
                if (camera.targetTexture != null && (camera.cullingMask & (1 << target.layer)) != 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The pointer leaves the UI for the object's screen point; the button is pressed for one
        /// frame and released for the next. False when the object does not show on the screen.
        /// </summary>
        public static bool Click(GameObject target, int button = 0)
        {
            Vector3? point = ScreenPoint(target);
            if (point == null)
                return false;
            EventSystem.Hover(null);
            EngineHost.MousePosition = point.Value;
            EngineHost.MouseDown(button);
            EngineHost.Frame();
            EngineHost.MouseUp(button);
            return true;
        }

        /// <summary>
        /// Where the object's position shows on the screen (z 0), or null when it does not.
        /// </summary>
        public static Vector3? ScreenPoint(GameObject target)
        {
            Camera main = Camera.main;
            if (main == null || !target.activeInHierarchy)
                return null;
            Vector3 world = target.transform.position;
            Camera camera = TextureCamera(target);
            if (camera != null)
            {
                Vector3? shown = OnMesh(camera.targetTexture, camera.WorldToViewportPoint(world));
                if (shown == null)
                    return null;
                world = shown.Value;
            }
            Vector3 screen = main.WorldToScreenPoint(world);
            if (screen.z <= 0 || screen.x < 0 || screen.y < 0 || screen.x > Screen.width || screen.y > Screen.height)
                return null;
            return new Vector3(screen.x, screen.y, 0f);
        }

        // The camera that draws the object into a texture: its layer is drawn and its position in view; or null.
        private static Camera TextureCamera(GameObject target)
        {
            Vector3 world = target.transform.position;
            foreach (Camera camera in Object.FindObjectsOfType<Camera>())
            {
                if (!camera.isActiveAndEnabled || camera.targetTexture == null || (camera.cullingMask & (1 << target.layer)) == 0)
                    continue;
                Vector3 view = camera.WorldToViewportPoint(world);
                if (view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1 && view.z >= camera.nearClipPlane && view.z <= camera.farClipPlane)
                    return camera;
            }
            return null;
        }

        // The world point of a drawn mesh that shows the texture at uv, or null.
        private static Vector3? OnMesh(Texture texture, Vector3 uv)
        {
            foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
            {
                if (!renderer.enabled || !renderer.gameObject.activeInHierarchy || renderer.material.mainTexture != texture)
                    continue;
                Material material = renderer.material;
                float u = (uv.x - material.mainTextureOffset.x) / material.mainTextureScale.x;
                float v = (uv.y - material.mainTextureOffset.y) / material.mainTextureScale.y;
                if (u >= 0 && u <= 1 && v >= 0 && v <= 1)
                    return renderer.transform.TransformPoint(new Vector3(u - 0.5f, v - 0.5f, 0f));
            }
            return null;
        }
    }
}
