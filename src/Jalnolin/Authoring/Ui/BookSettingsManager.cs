/*
 * Applies book-wide background and font settings chosen in the editor. The book comes from the
 * last BookLoaded message. Requests open an image selector or a font style dialog, and each chosen
 * value goes through one apply method. That method writes it into the book's settings and then
 * posts BookBackgroundChanged or BookFontStyleChanged so other views can refresh. Resetting the
 * background goes through the same apply path with the default settings.
 */
using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Framework;
using FontStyle = Jalnolin.Framework.FontStyle;

namespace Jalnolin.Authoring.Ui
{
	public class BookSettingsManager : MonoBehaviour,
									   IMessageReceiver<Book>, IMessageReceiver
	{
		[SerializeField]
		private ImageSelector imageSelector;

		[SerializeField]
		private FontStyleDialog fontStyleDialog;

		private Book bookData;

		public void Awake()
		{
			this.Observe(Events.ChangeBookBackground,
						 Events.ResetBookBackground, Events.ChangeBookFontStyle);

			this.AddObserver<Book>(Events.BookLoaded);
		}

		private void OnDestroy()
		{
			this.StopObserving(Events.ChangeBookBackground,
							   Events.ResetBookBackground, Events.ChangeBookFontStyle);

			this.RemoveObserver<Book>(Events.BookLoaded);
		}

		/// <summary>
		/// The setting is nullable, so a book may hold no background of its own. The change message
		/// carries exactly the value that was stored.
		/// </summary>
		private void applyBookBackgroundSettings(BackgroundSettings? newSettings)
		{
			bookData.Settings.Background = newSettings;
			this.Post(Events.BookBackgroundChanged, newSettings);
		}

		private void resetBackgroundSettings()
		{
			applyBookBackgroundSettings(BackgroundSettings.Default);
		}

		private void openImageSelector()
		{
			// When the book has no background setting yet, the selector starts from the defaults'
			// image id and tint.
			var currentSettings = bookData.Settings.Background ?? BackgroundSettings.Default;
			imageSelector.OpenWithTint(currentSettings.ImageId, currentSettings.Tint, applyBookBackgroundSettings);
		}

		private void openFontStyleDialog()
		{
			// The dialog gets two callbacks: one applies the chosen style, the other replaces it
			// with FontStyle.Default().
			fontStyleDialog.Open(bookData.Settings.Font, applyFontStyleChanges, useDefaultFontStyle);
		}

		private void useDefaultFontStyle()
		{
			applyFontStyleChanges(FontStyle.Default());
		}

		private void applyFontStyleChanges(FontStyle newStyle)
		{
			bookData.Settings.Font = newStyle;

			this.Post(Events.BookFontStyleChanged, newStyle);
		}

		#region IMessageReceiver implementation

		/// <summary>
		/// Every handler reads bookData, so a BookLoaded message has to arrive before any of these
		/// requests.
		/// </summary>
		public void onMessageReceived(int messageType)
		{
			switch((Events) messageType)
			{
				case Events.ChangeBookBackground:
					openImageSelector();
					break;

				case Events.ResetBookBackground:
					resetBackgroundSettings();
					break;

				case Events.ChangeBookFontStyle:
					openFontStyleDialog();
					break;
			}
		}

		public void onMessageReceived(int messageType, Book payload)
		{
			switch((Events) messageType)
			{
				case Events.BookLoaded:
					bookData = payload;
					break;
			}
		}
		#endregion
	}
}
