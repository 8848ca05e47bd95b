// Stand-in for Unity's AssetBundle, with a plain file format of its own instead of Unity's
// binary one. An asset bundle file is UTF-8 text: the first line is "AssetBundle", each further
// non-empty line names one asset as its engine type and its name, split by the first space:
//
//   AssetBundle
//   Font ARIALUNI
//
// LoadAsset<T>(name) gives a new T of that name when the bundle lists a T of that name.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private const string Header = "AssetBundle";

        private readonly List<KeyValuePair<string, string>> assets = new List<KeyValuePair<string, string>>();

        private AssetBundle()
        {
        }

        // Null when the bytes are not an asset bundle file.
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            string[] lines = Encoding.UTF8.GetString(binary).Split('\n');
            if (lines[0].Trim() != Header)
                return null;
            var bundle = new AssetBundle();
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                int space = line.IndexOf(' ');
                if (space > 0)
                    bundle.assets.Add(new KeyValuePair<string, string>(line.Substring(0, space), line.Substring(space + 1).Trim()));
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            foreach (KeyValuePair<string, string> asset in assets)
            {
                if (asset.Key == typeof(T).Name && asset.Value == name)
                {
                    T loaded = (T)Activator.CreateInstance(typeof(T));
                    loaded.name = name;
                    return loaded;
                }
            }
            return null;
        }

        // The assets already loaded stay usable; the bundle lists nothing any more.
        public void Unload(bool unloadAllLoadedObjects)
        {
            assets.Clear();
        }
    }
}
