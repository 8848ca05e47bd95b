using System;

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
	}
}
