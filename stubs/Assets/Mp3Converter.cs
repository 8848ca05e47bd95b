// Stand-in for the Mp3Converter helper: MP3 bytes to an AudioClip of the decoded samples. The
// decoding is done by NLayer.
using System.Collections.Generic;
using System.IO;
using NLayer;
using UnityEngine;

public static class Mp3Converter
{
    // Null when no samples decode; NLayer throws InvalidDataException on data that is no MPEG file.
    public static AudioClip FromMp3Data(byte[] data)
    {
        using (var mpeg = new MpegFile(new MemoryStream(data)))
        {
            var samples = new List<float>();
            var buffer = new float[mpeg.SampleRate * mpeg.Channels];
            int read;
            while ((read = mpeg.ReadSamples(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                    samples.Add(buffer[i]);
            }
            if (samples.Count == 0)
                return null;

            AudioClip clip = AudioClip.Create("mp3", samples.Count / mpeg.Channels, mpeg.Channels, mpeg.SampleRate, false);
            clip.SetData(samples.ToArray(), 0);
            return clip;
        }
    }
}
