// Stand-in for Unity's Material and Shader: the property values, keywords and texture set on a
// material are kept; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        public Color color { get; set; }

        public Texture mainTexture { get; set; }

        // The part of the texture shown: its tiling (scale) and offset, in texture coordinates.
        public Vector2 mainTextureOffset { get; set; }

        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public float GetFloat(int nameID)
        {
            float value;
            floats.TryGetValue(nameID, out value);
            return value;
        }

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public Color GetColor(int nameID)
        {
            Color value;
            colors.TryGetValue(nameID, out value);
            return value;
        }

        public void SetColor(int nameID, Color value)
        {
            colors[nameID] = value;
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        // Every name is known: the first call makes the shader, later calls give the same one.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                shaders.Add(name, shader);
            }
            return shader;
        }
    }
}
