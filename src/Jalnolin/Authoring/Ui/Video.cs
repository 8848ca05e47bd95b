/*
 * Shows a video element in the editor as a RawImage placeholder and can play a preview on request.
 * Property setters write straight through to the element data. Interact borrows a free player from
 * MediaPlayerManager, points it at the video's stream path and plays it into this object. Stop
 * stops that player, posts ReleaseMediaPlayer with it, and restores the placeholder colour and
 * texture. OnDestroy calls Stop, so a borrowed player is posted for release when the element is
 * destroyed.
 */
using Jalnolin.Common;
using Jalnolin.Player.Rendering;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
	[RequireComponent(typeof(RawImage))]
	public class Video : MonoBehaviour, IUiElement, IAutoPlayable, IInteractable
	{
		#region Instance variables

		private Framework.Elements.Video data;

		private RawImage rawImage;

		private UniversalMediaPlayer forcedPlayer = null;

		#endregion

		#region Properties

		public Framework.Elements.Element Data
		{
			get { return data; }
			set
			{
				// A non-Video element makes this cast throw InvalidCastException.
				data = (Framework.Elements.Video) value;
				updateView(data);
			}
		}

		public bool CanInteract => false;

		public GameObject Graphic => gameObject;

		public bool IsSelected { set { } }

		public Vector2 Size { set { ((RectTransform) transform).sizeDelta = value; } }

		public int Id
		{
			get { return data.Id; }
			set { data.Id = value; }
		}

		public bool IsAutoPlay
		{
			get { return data.Autoplay; }
			set { data.Autoplay = value; }
		}

		public bool IsLoop
		{
			get { return data.Loop; }
			set { data.Loop = value; }
		}

		public bool IsMute
		{
			get { return data.Mute; }
			set { data.Mute = value; }
		}

		public float Volume
		{
			get { return data.Volume; }
			set { data.Volume = value; }
		}

		public float PlaybackSpeed
		{
			get { return data.PlaybackSpeed; }
			set { data.PlaybackSpeed = value; }
		}

		public float StartTime
		{
			get { return data.StartTime; }
			set { data.StartTime = value; }
		}

		public Vector2 VideoSize
		{
			get { return data.VideoSize; }
			set { data.VideoSize = value; }
		}

		public bool IsPlaying => forcedPlayer != null && forcedPlayer.IsPlaying;

		public object DefaultData { set { } }

		#endregion

		#region Instance methods

		private void Awake()
		{
			rawImage = this.GetComponent<RawImage>();
		}

		private void OnDestroy()
		{
			Stop();
		}

		private void updateView(Framework.Elements.Video data)
		{
			// Only Size changes the view. The other setters write into the same data object they
			// read from.
			Size = data.Size;
			Id = data.Id;
			IsAutoPlay = data.Autoplay;
			IsLoop = data.Loop;
			IsMute = data.Mute;
			Volume = data.Volume;
			PlaybackSpeed = data.PlaybackSpeed;
		}

		public void OnEdit()
		{
			return;
		}

		#endregion

		#region IInteractable implementation

		public void Interact()
		{
			// A second interaction stops a playing preview; a preview that ended on its own is
			// released and played again.
			if(forcedPlayer != null)
			{
				if(forcedPlayer.IsPlaying)
				{
					Stop();
					return;
				}
				Stop();
			}

			// White leaves the video frames untinted, while Stop restores the placeholder colour.
			rawImage.color = Color.white;
			forcedPlayer = MediaPlayerManager.Instance.NextFreePlayer;
			forcedPlayer.RenderingObjects = new[] { gameObject };
			forcedPlayer.gameObject.AddComponent<CustomArVideoCanvasHelper>()._mediaPlayer = forcedPlayer;

			// The player's path is the library path for this video id with "/stream" appended.
			forcedPlayer.Path = VideoLibrary.Instance.GetPath(Id) + "/stream";
			forcedPlayer.Loop = this.IsLoop;
			forcedPlayer.Mute = this.IsMute;
			forcedPlayer.Volume = this.Volume;
			forcedPlayer.PlayRate = this.PlaybackSpeed;
			forcedPlayer.Play();
		}

		public void Stop()
		{
			// With no preview running, Stop only restores the placeholder colour and texture.
			if(forcedPlayer != null)
			{
				forcedPlayer.Stop();
				// The player is released only after it has stopped, and the reference is then
				// cleared so IsPlaying reports false.
				this.Post(Events.ReleaseMediaPlayer, forcedPlayer);
				forcedPlayer = null;
			}
			rawImage.color = Config.DefaultVideoElementColor;
			rawImage.texture = Config.DefaultVideoPlaceholderTexture;
		}

		#endregion
	}
}
