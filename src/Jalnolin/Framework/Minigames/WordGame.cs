/*
 * Game data holding one phrase and a list of the indices counted as correct.
 */
using System;
using System.Collections.Generic;

namespace Jalnolin.Framework.Minigames {
	[Serializable]
	public class WordGame : Minigame {
		public string Phrase;
		public List<int> CorrectIndices = new List<int>();

		public WordGame() {
			Type = GameTypes.WordGame;
		}
	}
}
