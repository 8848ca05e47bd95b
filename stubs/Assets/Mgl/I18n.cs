// Stand-in for the Mgl I18n asset: translations of a locale read from the text resource
// Resources/Locales/<locale>.txt, one "key=text" line each; {0}, {1} ... take the format arguments.
using System.Collections.Generic;
using UnityEngine;

namespace Mgl
{
    public class I18n
    {
        public static I18n Instance = new I18n();

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static void SetLocale(string locale)
        {
            Instance.texts.Clear();
            TextAsset asset = Resources.Load<TextAsset>("Locales/" + locale);
            if (asset == null)
            {
                Debug.LogWarning("No translations for locale " + locale);
                return;
            }
            foreach (string line in asset.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    Instance.texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
            }
        }

        public string __(string key, params object[] args)
        {
            string text;
            if (key == null || !texts.TryGetValue(key, out text))
                text = key;
            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }
    }
}
