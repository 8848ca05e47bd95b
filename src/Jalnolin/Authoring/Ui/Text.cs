/*
 * Shows a text element on a TextMeshPro component and exposes its text and font settings for
 * editing. While the element's Style is null, the text follows the default font style. The first
 * setter that changes a style value first stores defaultFontStyle.Copy() in the data and then
 * changes that. Each setter writes to the data and calls updateView, which reapplies text, size
 * and the effective style to the component. Most getters therefore read the component as last
 * updated. DefaultData must be set before style setters or the bold, italics and underline getters
 * run.
 */
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FontStyle = Jalnolin.Framework.FontStyle;


namespace Jalnolin.Authoring.Ui
{
	[RequireComponent(typeof(TextMeshProUGUI))]
	public class Text : MonoBehaviour, IUiElement
	{
		#region Instance variables

		private Framework.Elements.Text data;

		private FontStyle defaultFontStyle;

		private TextMeshProUGUI textMeshPro;

		#endregion

		#region Properties

		public Framework.Elements.Element Data
		{
			get { return data; }
			set
			{
				// Any element that is not a Text makes this cast throw InvalidCastException.
				data = (Framework.Elements.Text) value;
				updateView();
			}
		}

		public GameObject Graphic => gameObject;

		/// <summary>
		/// Selection has no visual effect on text.
		/// </summary>
		public bool IsSelected { set { } }

		public Vector2 Size
		{
			set { textMeshPro.rectTransform.sizeDelta = value; }
		}

		public Color Color
		{
			get { return textMeshPro.color; }
			set
			{
				// An element without its own style starts from the default, so the values it does
				// not change keep their default settings.
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.Color = value;
				updateView();
			}
		}

		public string DisplayedText
		{
			get { return textMeshPro.text; }
			set
			{
				data.DisplayedText = value;
				updateView();
			}
		}

		public string FontName
		{
			// The name is looked up through FontLibrary's indexer using the component's current
			// font asset.
			get { return FontLibrary.Instance[textMeshPro.font]; }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.FontName = value;
				updateView();
			}
		}

		public float FontSize
		{
			get { return textMeshPro.fontSize;  }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.FontSize = value;
				updateView();
			}
		}

		public bool IsBold
		{
			get
			{
				// Falls back to the default style when the element has none, matching the style
				// that updateView applies.
				FontStyle style = data.Style ?? defaultFontStyle;
				return style.Style.HasFlag(FontStyles.Bold);
			}
			set
			{
				updateStyle(FontStyles.Bold, value);
			}
		}

		public bool IsItalics
		{
			get
			{
				FontStyle style = data.Style ?? defaultFontStyle;
				return style.Style.HasFlag(FontStyles.Italic);
			}
			set
			{
				updateStyle(FontStyles.Italic, value);
			}
		}

		public bool IsUnderline
		{
			get
			{
				FontStyle style = data.Style ?? defaultFontStyle;
				return style.Style.HasFlag(FontStyles.Underline);
			}
			set
			{
				updateStyle(FontStyles.Underline, value);
			}
		}

		public TextAlignmentOptions Alignment
		{
			get { return textMeshPro.alignment; }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.Alignment = value;
				updateView();
			}
		}

		public float CharacterSpacing
		{
			get { return textMeshPro.characterSpacing; }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.CharacterSpacing = value;
				updateView();
			}
		}

		public float LineSpacing
		{
			get { return textMeshPro.lineSpacing; }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.LineSpacing = value;
				updateView();
			}
		}

		public float FaceSoftness
		{
			// Effect getters read the live font material, so they report what updateView last
			// applied rather than the stored data.
			get { return textMeshPro.fontMaterial.GetFloat(ShaderUtilities.ID_OutlineSoftness); }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.FaceSoftness = value;
				updateView();
			}
		}

		public float OutlineThickness
		{
			get { return textMeshPro.fontMaterial.GetFloat(ShaderUtilities.ID_OutlineWidth); }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.Outline.Thickness = value;
				updateView();
			}
		}
		public Color OutlineColor
		{
			get { return textMeshPro.fontMaterial.GetColor(ShaderUtilities.ID_OutlineColor); }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.Outline.Color = value;
				updateView();
			}
		}

		public Color ShadowColor
		{
			get { return textMeshPro.fontMaterial.GetColor(ShaderUtilities.ID_UnderlayColor); }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.Shadow.Color = value;
				updateView();
			}
		}

		public Vector2 ShadowOffset
		{
			get
			{
				float x = textMeshPro.fontMaterial.GetFloat(ShaderUtilities.ID_UnderlayOffsetX);
				float y = textMeshPro.fontMaterial.GetFloat(ShaderUtilities.ID_UnderlayOffsetY);
				return new Vector2(x, y);
			}
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.Shadow.Offset = value;
				updateView();
			}
		}

		public float ShadowSoftness
		{
			get { return textMeshPro.fontMaterial.GetFloat(ShaderUtilities.ID_UnderlaySoftness); }
			set
			{
				if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
				data.Style.Shadow.Softness = value;
				updateView();
			}
		}

		public object DefaultData { set { defaultFontStyle = (FontStyle) value; } }

		#endregion

		#region Instance methods

		public void Awake()
		{
			textMeshPro = GetComponent<TextMeshProUGUI>();

			// Enabling the Underlay keyword lets the material render the shadow values that style
			// updates set.
			textMeshPro.fontMaterial.EnableKeyword(ShaderUtilities.Keyword_Underlay);
		}

		private void updateView()
		{
			textMeshPro.text = data.DisplayedText;
			Size = data.Size;

			// The effective style is the element's own Style, or the default style when that is
			// null.
			textMeshPro.UpdateTextStyle(data.Style ?? defaultFontStyle);
		}

		public void OnEdit()
		{
			this.Post(Events.EditText, this);
		}

		#endregion

		#region Auxiliary methods

		private void updateStyle(FontStyles style, bool value)
		{
			if(data.Style == null) { data.Style = defaultFontStyle.Copy(); }
			// Example: with Bold and Italic set, turning bold off does Style &= ~Bold and leaves
			// only Italic. Turning it on again ORs Bold back in.
			if(value) { data.Style.Style |= style; }
			else { data.Style.Style &= ~style; }

			updateView();
		}

		#endregion
	}
}
