// Stands in for Unity's Resources, ResourceRequest and TextAsset. Assets are read from EngineHost.ResourcesPath
// (src/Resources copied next to the program): Load<TextAsset>("Locales/en") reads the first file named
// Locales/en.* there. Only text assets are loaded; other asset types give null.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Find(path, typeof(T)) as T;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // Loads at once, so the request is already done when returned; Unity's request may
            // finish in a later frame.
            ResourceRequest request = new ResourceRequest();
            request.m_Asset = Find(path, typeof(T));
            request.isDone = true;
            return request;
        }

        /// <summary>
        /// Does nothing here; Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        static Object Find(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset)) || string.IsNullOrEmpty(EngineHost.ResourcesPath))
                return null;
            string full = Path.Combine(EngineHost.ResourcesPath, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                if (file.EndsWith(".meta"))
                    continue;
                TextAsset asset = new TextAsset(File.ReadAllText(file));
                asset.name = Path.GetFileNameWithoutExtension(file);
                return asset;
            }
            return null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset { get { return m_Asset; } }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text { get { return m_Text; } }

        public override string ToString() { return m_Text; }
    }
}
