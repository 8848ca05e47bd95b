// Stand-in for Unity's Renderer: holds its material and whether it is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled { get; set; } = true;

        // Like Unity's default material, a renderer with none assigned gets one on first use.
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material(Shader.Find("Standard"))); }
            set { m_Material = value; }
        }
    }
}
