/*
 * Game data holding two columns of text entries, each paired with an optional number, set in the
 * constructor's game type.
 */
using System;
using System.Collections.Generic;

namespace Jalnolin.Framework.Minigames {
	[Serializable]
	public class RhymingWords : Minigame {
		public List<KeyValuePair<string, int?>> LeftColumn = new List<KeyValuePair<string, int?>>();
		public List<KeyValuePair<string, int?>> RightColumn = new List<KeyValuePair<string, int?>>();

		public RhymingWords() {
			Type = GameTypes.RhymingWords;
		}
	}
}
