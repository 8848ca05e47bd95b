/*
 * Looks up the configured TextMeshPro font assets by their asset names, and gives a font's name
 * back from the asset. The first component to wake becomes the shared Instance.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Jalnolin
{
    /// <summary>
    /// The text fonts by name. A name it does not hold gives the first font.
    /// </summary>
    public class FontLibrary : MonoBehaviour
    {
        public static FontLibrary Instance { get; private set; }

        [SerializeField]
        private List<TMP_FontAsset> fonts = new List<TMP_FontAsset>();

        public IEnumerable<string> FontNames { get { return fonts.Select(x => x.name); } }

        public TMP_FontAsset this[string fontName]
        {
            // A name that no font has gives the first font, and an empty list gives null.
            get { return fonts.FirstOrDefault(x => x.name == fontName) ?? fonts.FirstOrDefault(); }
        }

        public string this[TMP_FontAsset font]
        {
            get { return font != null ? font.name : null; }
        }

        private void Awake()
        {
            // A later FontLibrary removes only its own component, so Instance stays the first one.
            if (Instance != null)
            {
                Destroy(this);
                return;
            }
            Instance = this;
        }
    }
}
