using System;
using Newtonsoft.Json;

namespace Jalnolin.Framework.Minigames {
	/// <summary>
	/// A mini-game attached to an element. Each kind sets its Type, which picks its editor.
	/// </summary>
	[Serializable]
	public abstract class Minigame {
		public GameTypes Type;
		public string QuestionText;
		public string CorrectText;
		public string WrongText;

		/// <summary>
		/// A new game of the same kind with the same values and its own lists, so editing the copy
		/// leaves this one unchanged.
		/// </summary>
		public Minigame Copy() {
			return (Minigame)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this), GetType());
		}
	}
}
