// Stand-in for UnityEngine.Networking's download handlers: each keeps the body of the response
// and makes its content (text, texture, audio clip, asset bundle) from it when asked.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; private set; }

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }

        internal void ReceiveData(byte[] body)
        {
            data = body;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;

        // Null when the body is no image.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && data != null)
                {
                    var decoded = new Texture2D(2, 2);
                    if (decoded.LoadImage(data))
                        m_Texture = decoded;
                }
                return m_Texture;
            }
        }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
        }

        // Like Unity's desktop players, this stand-in decodes no MP3 (AudioType.MPEG, the only
        // type the code asks for): the clip is null and the code decodes the data itself
        // through Mp3Converter.
        public AudioClip audioClip
        {
            get { return null; }
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private AssetBundle m_AssetBundle;

        public DownloadHandlerAssetBundle(string url, uint crc)
        {
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_AssetBundle == null && data != null)
                    m_AssetBundle = AssetBundle.LoadFromMemory(data);
                return m_AssetBundle;
            }
        }
    }
}
