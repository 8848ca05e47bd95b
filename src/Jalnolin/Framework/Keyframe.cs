using System;

namespace Jalnolin.Framework {
	/// <summary>
	/// One step of an element animation: where the element goes, and the sound played on the way.
	/// </summary>
	[Serializable]
	public class Keyframe {
		[Serializable]
		public class SoundSettings {
			public int? Id;
			public float Delay;
			public bool Loop;
		}

		public Float2 Position;
		public Float2 Size;
		public float Rotation;
		public float Duration;
		public float Delay;
		public SoundSettings Sound = new SoundSettings();
	}
}
