/*
 * Game data holding text blocks, each paired with an optional number, plus a hint image id and an
 * optional sound id.
 */
using System;
using System.Collections.Generic;

namespace Jalnolin.Framework.Minigames {
	[Serializable]
	public class MatchTheBlocks : Minigame {
		public List<KeyValuePair<string, int?>> Blocks = new List<KeyValuePair<string, int?>>();
		public int HintImageId;
		public int? Sound;

		public MatchTheBlocks() {
			Type = GameTypes.MatchTheBlocks;
		}
	}
}
