// Stand-in for the Universal Media Player asset's UniversalMediaPlayer component (a video player that renders into
// the textures of its RenderingObjects). No video is opened or decoded: the component keeps what the project sets
// (RenderingObjects, Path, Loop, Mute, Volume, PlayRate) and its playing state: Play starts playing, Stop ends it.
// With no decoder there is no end of the video, so it plays until Stop.
using UnityEngine;

public class UniversalMediaPlayer : MonoBehaviour
{
    [SerializeField] GameObject[] _renderingObjects = new GameObject[0];
    [SerializeField] string _path = "";
    [SerializeField] bool _loop;
    [SerializeField] bool _mute;
    [SerializeField] float _volume = 100f;
    [SerializeField] float _playRate = 1f;
    bool isPlaying;

    public GameObject[] RenderingObjects { get { return _renderingObjects; } set { _renderingObjects = value; } }

    public string Path { get { return _path; } set { _path = value; } }

    public bool Loop { get { return _loop; } set { _loop = value; } }

    public bool Mute { get { return _mute; } set { _mute = value; } }

    public float Volume { get { return _volume; } set { _volume = value; } }

    public float PlayRate { get { return _playRate; } set { _playRate = value; } }

    public bool IsPlaying { get { return isPlaying; } }

    public void Play()
    {
        isPlaying = true;
    }

    public void Stop()
    {
        isPlaying = false;
    }
}
