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
				FontName = Common.Config.DefaultFontName,
				FontSize = Common.Config.DefaultFontSize,
				Alignment = Common.Config.DefaultTextAlignment,
				Color = Common.Config.DefaultTextColor,
				CharacterSpacing = Common.Config.DefaultCharacterSpacing,
				LineSpacing = Common.Config.DefaultLineSpacing,
				FaceSoftness = Common.Config.DefaultFaceSoftness,
				Outline = new OutlineSettings { Color = Common.Config.DefaultOutlineColor, Thickness = Common.Config.DefaultOutlineThickness },
				Shadow = new ShadowSettings { Color = Common.Config.DefaultShadowColor, Softness = Common.Config.DefaultShadowSoftness,
					Offset = new Vector2(Common.Config.DefaultShadowOffset, Common.Config.DefaultShadowOffset) }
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
