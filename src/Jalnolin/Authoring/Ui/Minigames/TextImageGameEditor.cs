/*
 * Edits a TextImage. The words field is split on spaces, and each non-empty word gets one image
 * button. Images holds one image id per word, and -1 means no image has been picked yet. Editing
 * the text rebuilds the buttons only when the word count changes. Picking an image writes its id
 * at the button's index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalnolin.Common;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
	public class TextImageGameEditor : AMinigameEditor
	{
		[SerializeField]
		private InputField wordsField;

		[SerializeField]
		private GameObject imageButtonPrefab;
		[SerializeField]
		private Transform imageButtonContainer;

		[SerializeField]
		private ImageSelector imageSelector;

		/// <summary>
		/// Only the space character separates words, so a tab is kept inside a word.
		/// </summary>
		private readonly char[] WORD_SEPARATORS = new char[] { ' ' };

		private TextImage textImageGameData;

		private List<TextImageGameImageButton> imageButtons = new List<TextImageGameImageButton>();

		protected override void Awake()
		{
			base.Awake();

			wordsField.onValueChanged.AddListener(parseWords);
		}
		protected override void OnEnable()
		{
			base.OnEnable();

			wordsField.text = string.Empty;

			imageButtons.ForEach(x => Destroy(x.gameObject));
			imageButtons.Clear();
		}

		public override void Open(Action<Minigame> onOkClicked, Action onCancelClicked = null)
		{
			if (textImageGameData == null)
			{
				textImageGameData = new TextImage();
				minigameData = textImageGameData;
			}

			base.Open(onOkClicked, onCancelClicked);
		}
		public override void Edit(Minigame data, Action<Minigame> onOkClicked, Action onRemoveClicked, Action onCancelClicked = null)
		{
			base.Edit(data, onOkClicked, onRemoveClicked, onCancelClicked);

			textImageGameData = (TextImage)minigameData;
			// Setting wordsField.text below runs parseWords, which can replace Images with a list
			// of -1 values. The copy keeps the saved ids, and they are written back at the end.
			var images = new List<int>(textImageGameData.Images);
			wordsField.text = textImageGameData.Words;
			for (int i = 0; i < images.Count; ++i)
			{
				// This relies on parseWords having made one button per word before this loop runs.
				imageButtons[i].ImageId = images[i];
				imageButtons[i].Image = ImageLibrary.Instance.GetAsset(images[i]);
			}
			textImageGameData.Images = images;
		}
		public override void Hide()
		{
			base.Hide();

			textImageGameData = null;
		}

		private void parseWords(string words)
		{
			textImageGameData.Words = words;

			// Empty text returns early, so existing buttons and Images are left as they were.
			if (string.IsNullOrEmpty(words))
				return;

			string[] parts = words.Split(WORD_SEPARATORS);
			var list = parts.Where(x => !string.IsNullOrEmpty(x)).ToList();

			// The buttons are rebuilt only when the word count changes. For example, "cat dog"
			// becoming "cat dig" keeps both buttons and their ids. "cat  dog", with two spaces,
			// splits into three parts, but filtering leaves 2, so nothing is rebuilt either.
			if (imageButtons.Count - list.Count != 0)
			{
				imageButtons.ForEach(x => Destroy(x.gameObject));
				imageButtons.Clear();
				textImageGameData.Images = new List<int>(list.Count);
				for (int i = 0; i < list.Count; ++i)
					textImageGameData.Images.Add(-1);

				for (int j = 0; j < list.Count; ++j)
				{
					var button = imageButtonPrefab.Spawn<TextImageGameImageButton>(imageButtonContainer, false);
					button.ImageSelector = imageSelector;
					button.OnImageSelected = imageSelected;
					imageButtons.Add(button);
				}
			}
		}

		private void imageSelected(TextImageGameImageButton button)
		{
			// The button's position matches its word's position in Images.
			textImageGameData.Images[imageButtons.IndexOf(button)] = button.ImageId;
		}

		protected override bool validateData()
		{
			string errorKey = null;
			if (string.IsNullOrEmpty(textImageGameData.Words))
				errorKey = "error_text_image_game_words_emtpy";
			else
				return true;

			this.ShowErrorDialog(errorKey.T());
			return false;
		}
	}
}
