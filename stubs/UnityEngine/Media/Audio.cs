// Stand-in for Unity's audio types (AudioClip, AudioSource, AudioBehaviour, AudioType,
// AudioDataLoadState). A clip holds its decoded samples; a source keeps its play state on game
// time (Time.time) and is heard nowhere: there is no audio device.
using System;

namespace UnityEngine
{
    public enum AudioType
    {
        MPEG = 13
    }

    public enum AudioDataLoadState
    {
        Loaded = 2
    }

    public sealed class AudioClip : Object
    {
        private float[] data;

        private AudioClip()
        {
        }

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        public float length
        {
            get { return (float)samples / frequency; }
        }

        public AudioDataLoadState loadState
        {
            get { return AudioDataLoadState.Loaded; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                data = new float[lengthSamples * channels]
            };
        }

        // data holds interleaved samples of every channel; offsetSamples counts per channel.
        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioBehaviour : Behaviour
    {
    }

    public sealed class AudioSource : AudioBehaviour
    {
        private float playStart;
        private float oneShotsEnd;
        private bool playing;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        // True while the clip started by Play has not reached its end (forever when looping) or a
        // clip given to PlayOneShot is still sounding.
        public bool isPlaying
        {
            get
            {
                bool clipPlaying = playing && clip != null && (loop || Time.time - playStart < clip.length);
                return clipPlaying || Time.time < oneShotsEnd;
            }
        }

        public void Play()
        {
            playing = true;
            playStart = Time.time;
        }

        public void Stop()
        {
            playing = false;
            oneShotsEnd = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            oneShotsEnd = Math.Max(oneShotsEnd, Time.time + clip.length);
        }
    }
}
