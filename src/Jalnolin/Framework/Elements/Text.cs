/*
 * Text element holding a string and a font style; Copy takes the base element's clone, copies the
 * string reference and, when a style is set, a copy of the style made by its own Copy.
 */
using Jalnolin.Framework.Elements;

namespace Jalnolin.Framework.Elements {
	public class Text : Element {
		public string DisplayedText;
		public FontStyle Style;

		public Text() {
		}
		public override Element Copy() {
			var newText = (Text)base.Copy();
			newText.DisplayedText = DisplayedText;
			newText.Style = Style != null ? Style.Copy() : null;
			return newText;
		}

		protected override Element CreateInstance() {
			return new Text();
		}
	}
}
