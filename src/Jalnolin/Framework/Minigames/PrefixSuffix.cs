/*
 * Game data holding one word and a list of the indices counted as correct.
 */
using System;
using System.Collections.Generic;

namespace Jalnolin.Framework.Minigames {
	[Serializable]
	public class PrefixSuffix : Minigame {
		public string Word;
		public List<int> CorrectIndices = new List<int>();

		public PrefixSuffix() {
			Type = GameTypes.PrefixSuffix;
		}
	}
}
