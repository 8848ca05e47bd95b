using System;
using System.Collections.Generic;

namespace Jalnolin.Framework {
	[Serializable]
	public class Animation {
		public List<Keyframe> Keyframes = new List<Keyframe>();
		public bool IsAutoplay;
		public bool IsResetOnEnd;

		/// <summary>
		/// Keyframes and their sounds are copied too, so editing the copy leaves this one unchanged.
		/// </summary>
		public Animation Copy() {
			return new Animation {
				Keyframes = Keyframes.ConvertAll(x => new Keyframe {
					Position = x.Position,
					Size = x.Size,
					Rotation = x.Rotation,
					Duration = x.Duration,
					Delay = x.Delay,
					Sound = new Keyframe.SoundSettings {
						Id = x.Sound.Id,
						Delay = x.Sound.Delay,
						Loop = x.Sound.Loop
					}
				}),
				IsAutoplay = IsAutoplay,
				IsResetOnEnd = IsResetOnEnd
			};
		}
	}
}
