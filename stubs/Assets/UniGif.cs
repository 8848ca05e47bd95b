// Stand-in for the UniGif asset (a GIF decoder for Unity): GIF bytes to a list of frame textures,
// each with its delay, plus the loop count and the logical screen size of the GIF. The frames are
// decoded by StbImageSharp's animated GIF support.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;

public static class UniGif
{
    public class GifTexture
    {
        public Texture2D m_texture2d;
        public float m_delaySec;

        public GifTexture(Texture2D texture2d, float delaySec)
        {
            m_texture2d = texture2d;
            m_delaySec = delaySec;
        }
    }

    // Decodes one frame per coroutine step, then calls back with the frames, the loop count (0:
    // forever; 1 when the GIF has no NETSCAPE2.0 loop block, as it then plays once), the width
    // and the height. Bytes that are no GIF are logged and give no callback.
    public static IEnumerator GetTextureListCoroutine(byte[] bytes, Action<List<GifTexture>, int, int, int> callback)
    {
        if (bytes == null || bytes.Length < 10 || bytes[0] != 'G' || bytes[1] != 'I' || bytes[2] != 'F')
        {
            Debug.LogError("UniGif: the data is not a GIF.");
            yield break;
        }

        var textures = new List<GifTexture>();
        IEnumerator<AnimatedFrameResult> frames = ImageResult.AnimatedGifFramesFromStream(new MemoryStream(bytes)).GetEnumerator();
        while (true)
        {
            try
            {
                if (!frames.MoveNext())
                    break;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("UniGif: the GIF cannot be decoded: {0}", e.Message);
                yield break;
            }
            AnimatedFrameResult frame = frames.Current;
            textures.Add(new GifTexture(new Texture2D(frame.Width, frame.Height), frame.DelayInMs / 1000f));
            yield return null;
        }

        callback(textures, loopCount(bytes), bytes[6] | bytes[7] << 8, bytes[8] | bytes[9] << 8);
    }

    // The repeat count of the NETSCAPE2.0 application extension, if there is one.
    private static int loopCount(byte[] bytes)
    {
        byte[] marker = System.Text.Encoding.ASCII.GetBytes("NETSCAPE2.0");
        for (int i = 0; i + marker.Length + 4 < bytes.Length; i++)
        {
            int j = 0;
            while (j < marker.Length && bytes[i + j] == marker[j])
                j++;
            if (j == marker.Length && bytes[i + j] == 3 && bytes[i + j + 1] == 1)
                return bytes[i + j + 2] | bytes[i + j + 3] << 8;
        }
        return 1;
    }
}
