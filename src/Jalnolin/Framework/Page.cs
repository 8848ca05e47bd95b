using System;
using System.Collections.Generic;
using Jalnolin.Framework.Elements;

namespace Jalnolin.Framework {
	/// <summary>
	/// One side of a spread. Settings are null when the page uses the book's settings.
	/// </summary>
	[Serializable]
	public class Page {
		public enum Types {
			Left,
			Right
		}

		public Types Type;
		public PageSettings? Settings;
		public List<Element> Elements = new List<Element>();

		public static Page CreateLeft(PageSettings? settings = null) {
			return create(Types.Left, settings);
		}

		public static Page CreateRight(PageSettings? settings = null) {
			return create(Types.Right, settings);
		}

		private static Page create(Types type, PageSettings? settings) {
			return new Page {
				Type = type,
				Settings = settings
			};
		}
	}
}
