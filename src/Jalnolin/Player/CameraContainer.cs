/*
 * Sets up two cameras that render book spreads into textures and hands those textures to four
 * materials. Init sizes each camera's render texture from the book size, sets its orthographic
 * size and clip planes, and places each camera in front of one spread position. Materials 0 and 1
 * show the first camera's texture, and materials 2 and 3 show the second's. PositionCameras can
 * move the cameras again later.
 */
using Jalnolin.Common;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnolin.Player
{
    public class CameraContainer : MonoBehaviour
    {
        public Camera Camera
        {
            get
            {
                return cameras[0];
            }
        }

        [SerializeField]
        private List<Camera> cameras;

        [SerializeField]
        private List<Material> materials;

        private const float DEFAULT_PLANE_DISTANCE = 10f;
        private const float CLIPPING_PLANE_RANGE = 10f;

        /// <summary>
        /// Indexer into the serialized materials; Init binds indexes 0 to 3.
        /// </summary>
        public Material this[int i]
        {
            get
            {
                return materials[i];
            }
        }
        public void Init(Vector2 bookSize, Vector3[] spreadPositions)
        {
            Vector2 textureSize = bookSize * Config.PageRenderTextureQuality;
            cameras.ForEach(delegate (Camera camera)
            {
                // Width is doubled for two pages side by side, and the cast happens before
                // doubling. A 10×15 book at quality 100 gives a 2000×1500 texture.
                camera.targetTexture = new RenderTexture((int)textureSize.x * 2, (int)textureSize.y, Config.PageRenderTextureDepth);
                // Half the book height, so with an orthographic camera the book height fills the
                // view vertically.
                camera.orthographicSize = bookSize.y * 0.5f;
                camera.nearClipPlane = 0;
                // A far plane of 20 covers the 10 units between camera and spread, with room to
                // spare behind it.
                camera.farClipPlane = CLIPPING_PLANE_RANGE * 2;
            });
            PositionCameras(spreadPositions);
            materials[0].mainTexture = cameras[0].targetTexture;
            materials[1].mainTexture = cameras[0].targetTexture;
            materials[2].mainTexture = cameras[1].targetTexture;
            materials[3].mainTexture = cameras[1].targetTexture;
        }
        public void PositionCameras(Vector3[] spreadPositions)
        {
            // Each camera sits 10 units toward negative z from its spread position. Only the first
            // two positions are read.
            cameras[0].transform.position = new Vector3(spreadPositions[0].x, spreadPositions[0].y, spreadPositions[0].z - DEFAULT_PLANE_DISTANCE);
            cameras[1].transform.position = new Vector3(spreadPositions[1].x, spreadPositions[1].y, spreadPositions[1].z - DEFAULT_PLANE_DISTANCE);
        }
    }
}
