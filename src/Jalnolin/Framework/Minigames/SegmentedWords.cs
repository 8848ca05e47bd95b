/*
 * Game data holding a list of words, each paired with an optional number.
 */
using System;
using System.Collections.Generic;

namespace Jalnolin.Framework.Minigames {
	[Serializable]
	public class SegmentedWords : Minigame {
		public List<KeyValuePair<string, int?>> Words = new List<KeyValuePair<string, int?>>();

		public SegmentedWords() {
			Type = GameTypes.SegmentedWords;
		}
	}
}
