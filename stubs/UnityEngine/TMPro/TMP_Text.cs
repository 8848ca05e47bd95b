// Stand-in for TextMeshPro's TMPro.TMP_Text and TextMeshProUGUI: the text and its style (font,
// size, style flags, alignment, spacing, colour) as data, and the instance material whose shader
// properties the code sets. Nothing is laid out or drawn.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private TMP_FontAsset m_fontAsset;
        [SerializeField] private float m_fontSize = 36;
        [SerializeField] private FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] private float m_characterSpacing;
        [SerializeField] private float m_lineSpacing;

        private Material m_fontMaterial;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public void SetText(StringBuilder text)
        {
            this.text = text.ToString();
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        public float characterSpacing
        {
            get { return m_characterSpacing; }
            set { m_characterSpacing = value; }
        }

        public float lineSpacing
        {
            get { return m_lineSpacing; }
            set { m_lineSpacing = value; }
        }

        // This text's own material, made on first use as TextMeshPro makes its instance material.
        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                    m_fontMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
                return m_fontMaterial;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
