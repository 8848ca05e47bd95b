using UnityEngine;

namespace Jalnolin.Common
{
    /// <summary>
    /// One language the user can choose: its locale code and the icon of its entry.
    /// </summary>
    [System.Serializable]
    public class LanguagePack
    {
        public string LanguageCode;
        public Sprite LanguageIcon;
    }
}
