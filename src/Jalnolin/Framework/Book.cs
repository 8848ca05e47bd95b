using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jalnolin.Framework {
	/// <summary>
	/// The saved book. It is written with type names, so its full name and assembly are part of
	/// the saved format.
	/// </summary>
	[Serializable]
	public class Book {
		public enum Types {
			Normal
		}

		/// <summary>
		/// Books saved before version 2 keep an extra leading keyframe in every animation.
		/// </summary>
		public const int LatestDataVersion = 2;

		public string Name;
		public string Version;
		public Types Type;
		public int DataVersion;
		public Float2 Size;
		public PageSettings Settings;
		public List<Spread> Spreads = new List<Spread>();

		/// <summary>
		/// Set by BookSerializer when the JSON parser reported errors; not saved.
		/// </summary>
		[JsonIgnore] public bool HasErrors;

		[JsonIgnore] public bool IsValid => Spreads != null && Spreads.Count > 0;
	}
}
