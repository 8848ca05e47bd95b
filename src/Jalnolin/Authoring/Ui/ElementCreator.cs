/*
 * Creates new text, image and video elements on the current spread of the loaded book. Text is
 * built immediately from configured defaults. Images and videos first open a selector and are
 * built in its callback with the chosen id. Every element, including those arriving as
 * CreateElement messages from pasting, goes through finalizeCreation. That method picks a page,
 * adds the element, posts a CreateElementAction and announces ElementCreated. The book and spread
 * index come from BookLoaded and SpreadSelected messages.
 */
using Jalnolin.Common;
using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Framework;
using Elements = Jalnolin.Framework.Elements;

namespace Jalnolin.Authoring.Ui
{
	public class ElementCreator : MonoBehaviour,
		IMessageReceiver, IMessageReceiver<Book>, IMessageReceiver<int>, IMessageReceiver<Elements.Element>
	{
		#region Instance variables

		[SerializeField]
		private ImageSelector imageSelector;

		[SerializeField]
		private VideoSelector videoSelector;

		/// <summary>
		/// The sign of x in these default positions decides which page of the spread receives the
		/// new element.
		/// </summary>
		[SerializeField]
		private Vector3 newImageDefaultPosition = new Vector3(1f, 1f, 0f);

		[SerializeField]
		private Vector3 newTextDefaultPosition = new Vector3(1f, 1f, 0f);

		[SerializeField]
		private Vector3 newVideoDefaultPosition = new Vector3(1f, 1f, 0f);

		private Book bookData;
		private int currentSpread;

		#endregion

		#region Instance methods

		private void Awake()
		{
			this.AddObserver<Book>(Events.BookLoaded);
			this.AddObserver<int>(Events.SpreadSelected);
			this.Observe(Events.CreateImageRequested, Events.CreateTextRequested, Events.CreateVideoRequested);
			this.AddObserver<Elements.Element>(Events.CreateElement);
		}

		private void OnDestroy()
		{
			this.RemoveObserver<Book>(Events.BookLoaded);
			this.RemoveObserver<int>(Events.SpreadSelected);
			this.StopObserving(Events.CreateImageRequested, Events.CreateTextRequested, Events.CreateVideoRequested);
			this.RemoveObserver<Elements.Element>(Events.CreateElement);
		}

		private void createText()
		{
			// Sizes are configured in millimetres and multiplied into authoring canvas units. A
			// null Style makes the text follow the default font style, as Text.updateView does.
			var elementData = new Elements.Text
			{
				Position = newTextDefaultPosition,
				Size = Config.DefaultTextSize * Config.MmToAuthoringCanvasUnits,
				Style = null,
				DisplayedText = Config.DefaultText
			};
			finalizeCreation(elementData);
		}

		private void createImage()
		{
			imageSelector.Open(spawnImage);
		}

		private void createVideo()
		{
			videoSelector.Open(spawnVideo);
		}

		private void spawnImage(int selectedImageId)
		{
			// The image counts as a GIF when its id is a key in the GIF library's thumbnails.
			var elementData = new Elements.Image
			{
				Position = newImageDefaultPosition,
				Size = Config.DefaultImageSize * Config.MmToAuthoringCanvasUnits,
				Id = selectedImageId,
				IsGif = GifLibrary.Instance.Thumbnails.ContainsKey(selectedImageId)
			};
			finalizeCreation(elementData);
		}

		private void spawnVideo(int id)
		{
			var elementData = new Elements.Video
			{
				Position = newVideoDefaultPosition,
				Size = Config.DefaultVideoSize * Config.MmToAuthoringCanvasUnits,
				Id = id,
				Volume = Config.DefaultVideoVolume,
				PlaybackSpeed = Config.DefaultVideoPlaybackSpeed,
				VideoSize = Config.DefaultVideoResolution
			};
			finalizeCreation(elementData);
		}

		private void finalizeCreation(Framework.Elements.Element elementData)
		{
			Framework.Spread spreadData = bookData.Spreads[currentSpread];
			Framework.Page editedPage;
			// Negative x prefers the left page, and zero or positive x prefers the right. If the
			// preferred page is absent on this spread, the other page is used. Example: the
			// default position (1, 1, 0) has x = 1, so the element goes on the right page, or on
			// the left page if the spread has no right page.
			if(elementData.Position.X < 0f)
			{
				editedPage = spreadData.HasLeftPage ? spreadData.LeftPage : spreadData.RightPage;
			}
			else
			{
				editedPage = spreadData.HasRightPage ? spreadData.RightPage : spreadData.LeftPage;
			}

			// The element is already in the page's list when the action and the ElementCreated
			// message go out.
			editedPage.Elements.Add(elementData);

			this.PostAction(new Authoring.Actions.CreateElementAction(editedPage, elementData));

			this.Post(Events.ElementCreated, editedPage, elementData);
			Analytics.LogEvent(Analytics.Actions.CreateElement);
		}

		#region IMessageReceiver implementation

		public void onMessageReceived(int messageType, Framework.Elements.Element payload)
		{
			switch((Events) messageType)
			{
				case Events.CreateElement:
					finalizeCreation(payload);
					break;
			}
		}

		public void onMessageReceived(int messageType)
		{
			switch((Events) messageType)
			{
				case Events.CreateTextRequested:
					createText();
					break;
				case Events.CreateImageRequested:
					createImage();
					break;
				case Events.CreateVideoRequested:
					createVideo();
					break;
			}
		}

		public void onMessageReceived(int messageType, Book payload)
		{
			switch((Events) messageType)
			{
				case Events.BookLoaded:
					bookData = payload;
					// A newly loaded book starts at spread 0, so an index left over from the
					// previous book is not reused.
					currentSpread = 0;
					break;
			}
		}

		public void onMessageReceived(int messageType, int payload)
		{
			switch((Events) messageType)
			{
				case Events.SpreadSelected:
					currentSpread = payload;
					break;
			}
		}

		#endregion

		#endregion
	}
}
