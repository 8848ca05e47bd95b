/*
 * Edits a WordGame. The phrase is split on spaces and tabs, and each non-empty part gets a toggle
 * row. CorrectIndices lists the split positions of the words the user has marked. Any change to
 * the phrase rebuilds the rows and empties CorrectIndices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
	public class WordGameEditor : AMinigameEditor
	{
		[SerializeField]
		private InputField phraseField;

		[SerializeField]
		private GameObject wordPrefab;

		[SerializeField]
		private Transform wordContainer;

		private readonly char[] WORD_SEPARATORS = new char[] { ' ', '\t' };

		private WordGame wordGameData;

		private List<WordGameEntry> words = new List<WordGameEntry>();

		protected override void Awake()
		{
			base.Awake();

			phraseField.onValueChanged.AddListener(parsePhrase);
		}
		protected override void OnEnable()
		{
			base.OnEnable();

			words.ForEach(x => Destroy(x.gameObject));
			words.Clear();

			phraseField.text = string.Empty;
		}

		public override void Open(Action<Minigame> onOkClicked, Action onCancelClicked = null)
		{
			if (wordGameData == null)
			{
				wordGameData = new WordGame();
				minigameData = wordGameData;
			}

			base.Open(onOkClicked, onCancelClicked);
		}
		public override void Edit(Minigame data, Action<Minigame> onOkClicked, Action onRemoveClicked, Action onCancelClicked = null)
		{
			base.Edit(data, onOkClicked, onRemoveClicked, onCancelClicked);

			wordGameData = (WordGame)minigameData;
			// Setting the phrase fires parsePhrase, which clears CorrectIndices and rebuilds the
			// word rows. The copy keeps the saved selection across that.
			var oldCorrectIndices = new List<int>(wordGameData.CorrectIndices);
			phraseField.text = wordGameData.Phrase;

			// Each stored index marks the row with that index, a position in the split.
			foreach (int index in oldCorrectIndices)
			{
				words.First(x => x.Index == index).IsSelected = true;
			}

			wordGameData.CorrectIndices = oldCorrectIndices;
		}
		public override void Hide()
		{
			base.Hide();

			wordGameData = null;
		}

		private void parsePhrase(string phrase)
		{
			wordGameData.Phrase = phrase;
			wordGameData.CorrectIndices.Clear();

			// Every edit rebuilds all word rows and clears their selection marks and CorrectIndices.
			words.ForEach(x => Destroy(x.gameObject));
			words.Clear();

			if (string.IsNullOrEmpty(phrase))
				return;
			string[] parts = phrase.Split(WORD_SEPARATORS);
			var list = parts.ToList();
			// Index is the position in the raw split, including empty parts. For example, "a  b"
			// splits into ["a", "", "b"], which gives rows with indices 0 and 2.
			for (int i = 0; i < list.Count; ++i)
			{
				if (!string.IsNullOrEmpty(list[i]))
				{
					var word = wordPrefab.Spawn<WordGameEntry>(wordContainer, false);
					word.Index = i;
					word.Name = list[i];
					word.IsSelected = false;
					word.OnToggle = onWordClicked;
					words.Add(word);
				}
			}
		}

		private void onWordClicked(int index, bool value)
		{
			// Each click flips a row's state, so an index is added once and removed once.
			if (value)
				wordGameData.CorrectIndices.Add(index);
			else
				wordGameData.CorrectIndices.Remove(index);
		}

		protected override bool validateData()
		{
			string errorKey = null;
			// Only an empty phrase fails validation. Having no marked words is allowed.
			if (string.IsNullOrEmpty(wordGameData.Phrase))
				errorKey = "error_word_game_phrase_empty";
			else
				return true;

			this.ShowErrorDialog(errorKey.T());
			return false;
		}
	}
}
