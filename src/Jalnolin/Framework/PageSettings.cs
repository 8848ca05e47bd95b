using System;

namespace Jalnolin.Framework {
	/// <summary>
	/// Settings of a book or a page. A null Background means none was chosen.
	/// </summary>
	[Serializable]
	public struct PageSettings {
		public BackgroundSettings? Background;
		public FontStyle Font;

		public PageSettings(PageSettings other) {
			Background = other.Background;
			Font = other.Font;
		}
	}
}
