using System;
using Jalnolin.Framework.Minigames;

namespace Jalnolin.Framework.Elements {
	/// <summary>
	/// Base of the saved elements. Sound is the asset name as saved; after loading it is resolved
	/// to SoundId and cleared.
	/// </summary>
	[Serializable]
	public abstract class Element {
		public Float2 Position;
		public Float2 Size;
		public float Rotation;
		public int ZIndex;
		public bool IsLocked;
		public string Link;
		public string Sound;
		public int? SoundId;
		public Animation Animation;
		public Minigame Minigame;

		/// <summary>
		/// A new element of the same kind with the same values. Subclasses copy their own fields.
		/// </summary>
		public virtual Element Copy() {
			var newElement = CreateInstance();
			newElement.Position = Position;
			newElement.Size = Size;
			newElement.Rotation = Rotation;
			newElement.ZIndex = ZIndex;
			newElement.IsLocked = IsLocked;
			newElement.Link = Link;
			newElement.Sound = Sound;
			newElement.SoundId = SoundId;
			newElement.Animation = Animation != null ? Animation.Copy() : null;
			newElement.Minigame = Minigame;
			return newElement;
		}

		protected abstract Element CreateInstance();
	}
}
