using System;
using TMPro;
using UnityEngine;

namespace Jalnolin.Framework {
	/// <summary>
	/// Text style of a text element or of a whole book. Older books saved it as a nullable value;
	/// BookSerializer rewrites that type name on load.
	/// </summary>
	[Serializable]
	public class FontStyle {
		[Serializable]
		public struct OutlineSettings {
			public Color Color;
			public float Thickness;
		}

		[Serializable]
		public struct ShadowSettings {
			public Color Color;
			public float Softness;
			public Vector2 Offset;
		}

		public string FontName;
		public float FontSize;
		public FontStyles Style;
		public TextAlignmentOptions Alignment;
		public Color Color;
		public float CharacterSpacing;
		public float LineSpacing;
		public float FaceSoftness;
		public OutlineSettings Outline;
		public ShadowSettings Shadow;

		/// <summary>
		/// The default text style, with the values of the Configuration asset's defaults.
		/// </summary>
		public static FontStyle Default() {
			return new FontStyle {
				FontName = "Arial",
				FontSize = 50f,
				Alignment = TextAlignmentOptions.TopLeft,
				Color = Color.black,
				Outline = new OutlineSettings { Color = Color.red },
				Shadow = new ShadowSettings { Color = Color.gray }
			};
		}

		/// <summary>
		/// Every member is a value or a string, so a memberwise copy is independent of this one.
		/// </summary>
		public FontStyle Copy() {
			return (FontStyle)MemberwiseClone();
		}
	}
}
