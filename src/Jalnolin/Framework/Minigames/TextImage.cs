/*
 * Game data holding a text of words and a list of image ids.
 */
using System;
using System.Collections.Generic;

namespace Jalnolin.Framework.Minigames {
	[Serializable]
	public class TextImage : Minigame {
		public string Words;
		public List<int> Images = new List<int>();

		public TextImage() {
			Type = GameTypes.TextImage;
		}
	}
}
