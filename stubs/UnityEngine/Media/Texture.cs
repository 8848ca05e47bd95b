// Stand-in for Unity's textures (Texture, Texture2D, RenderTexture): a size and a name, no pixels
// on a GPU. Texture2D.LoadImage reads the real width and height of PNG, JPEG or GIF bytes with
// StbImageSharp.
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Takes the size of the image; keeps the old size and returns false when the bytes are no
        // image StbImageSharp knows.
        public bool LoadImage(byte[] data)
        {
            ImageInfo? info = data == null ? null : ImageInfo.FromStream(new MemoryStream(data));
            if (info == null)
                return false;
            width = info.Value.Width;
            height = info.Value.Height;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
    }
}
