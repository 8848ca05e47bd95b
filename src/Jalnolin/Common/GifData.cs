using System.Collections.Generic;

namespace Jalnolin.Common
{
    /// <summary>
    /// A decoded GIF: its frames with their delays, loop count and size, as UniGif gives them.
    /// </summary>
    public class GifData
    {
        public List<UniGif.GifTexture> Textures { get; set; }

        public int LoopCount { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
