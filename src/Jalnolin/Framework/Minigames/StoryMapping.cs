/*
 * Game data holding a list of story texts, each marked true or false.
 */
using System;
using System.Collections.Generic;

namespace Jalnolin.Framework.Minigames {
	[Serializable]
	public class StoryMapping : Minigame {
		public List<KeyValuePair<string, bool>> Stories = new List<KeyValuePair<string, bool>>();

		public StoryMapping() {
			Type = GameTypes.StoryMapping;
		}
	}
}
