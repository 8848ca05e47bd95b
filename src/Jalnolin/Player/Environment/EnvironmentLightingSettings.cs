/*
 * Holds one environment's skybox, ambient colour and fog values as a read-only asset. The
 * environment manager copies them into the render settings, and copies the fog colour and density
 * only when fog is on.
 */
using UnityEngine;

namespace Jalnolin.Player.Environment
{
    [CreateAssetMenu(menuName = "Stories/Environment Lighting Settings")]
    public class EnvironmentLightingSettings : ScriptableObject
    {
        [SerializeField] Material skyboxMaterial;
        [SerializeField] Color ambientColor;
        [SerializeField] bool fog;
        [SerializeField] Color fogColor;
        [SerializeField] float fogDensity;

        public Material SkyboxMaterial { get { return skyboxMaterial; } }
        public Color AmbientColor { get { return ambientColor; } }
        public bool Fog { get { return fog; } }
        public Color FogColor { get { return fogColor; } }
        public float FogDensity { get { return fogDensity; } }
    }
}
