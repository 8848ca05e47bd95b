/*
 * Video element holding playback settings, start time and size. Copy casts the base element's
 * clone to Video and copies each video field onto it; all are value types, so the clone shares
 * none of them with the source.
 */
using Jalnolin.Framework.Elements;
using UnityEngine;

namespace Jalnolin.Framework.Elements {
	public class Video : Element {
		public int Id;

		public bool Autoplay;
		public bool Loop;
		public bool Mute;
		public float Volume;
		public float PlaybackSpeed;

		public float StartTime;
		public Vector2 VideoSize;

		public Video() {
		}

		public override Element Copy() {
			var newVideo = (Video)base.Copy();
			newVideo.Id = Id;
			newVideo.Autoplay = Autoplay;
			newVideo.Loop = Loop;
			newVideo.Mute = Mute;
			newVideo.Volume = Volume;
			newVideo.PlaybackSpeed = PlaybackSpeed;
			newVideo.StartTime = StartTime;
			newVideo.VideoSize = VideoSize;
			return newVideo;
		}

		protected override Element CreateInstance() {
			return new Video();
		}
	}
}
