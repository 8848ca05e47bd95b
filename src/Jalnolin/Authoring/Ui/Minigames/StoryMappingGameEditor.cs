/*
 * Edits a StoryMapping, whose Stories is an ordered list of (text, flag) pairs. Each pair has one
 * StoryMappingGameEntry row. The position of a row in storyEntries always matches the position of
 * its pair in Stories, and every add, change and removal depends on that. Open reuses the current
 * data or starts a new StoryMapping. Edit builds one row for each stored pair. Hide drops the
 * data, so the next Open starts fresh.
 */
using System;
using System.Collections.Generic;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
	public class StoryMappingGameEditor : AMinigameEditor
	{
		[SerializeField]
		private Button addStoryButton;
		[SerializeField]
		private GameObject gameEntryPrefab;
		[SerializeField]
		private Transform container;

		private List<StoryMappingGameEntry> storyEntries = new List<StoryMappingGameEntry>();

		private StoryMapping storyMappingData;

		protected override void Awake()
		{
			base.Awake();

			addStoryButton.onClick.AddListener(() => createStory());
		}
		protected override void OnEnable()
		{
			base.OnEnable();

			// Rows left from the previous session are destroyed each time the editor is enabled.
			storyEntries.ForEach(x => Destroy(x.gameObject));
			storyEntries.Clear();
		}

		public override void Open(Action<Minigame> onOkClicked, Action onCancelClicked = null)
		{
			if (storyMappingData == null)
			{
				storyMappingData = new StoryMapping();
				minigameData = storyMappingData;
			}

			base.Open(onOkClicked, onCancelClicked);
		}
		public override void Edit(Minigame data, Action<Minigame> onOkClicked, Action onRemoveClicked, Action onCancelClicked = null)
		{
			base.Edit(data, onOkClicked, onRemoveClicked, onCancelClicked);

			storyMappingData = (StoryMapping)minigameData;
			foreach (var kv in storyMappingData.Stories)
			{
				createStory(kv.Key, kv.Value);
			}
		}

		private void createStory(string text = null, bool inContext = true)
		{
			var entry = gameEntryPrefab.Spawn<StoryMappingGameEntry>(container, false);
			// Text and IsInContext are set before the handlers are attached. Any change events
			// these setters raise therefore reach no handler and do not write to Stories.
			entry.Text = text;
			entry.IsInContext = inContext;
			entry.OnRemoveClicked += removeEntry;
			entry.OnDataChanged += dataChanged;
			storyEntries.Add(entry);

			// A new blank row adds a placeholder pair (null, true), so Stories keeps one pair per
			// row. Rows built from existing pairs add nothing.
			if (text == null)
				storyMappingData.Stories.Add(new KeyValuePair<string, bool>(null, true));
		}

		private void dataChanged(StoryMappingGameEntry entry, string text, bool inContext)
		{
			int i = storyEntries.IndexOf(entry);
			// The row's position gives the index of the pair to replace.
			storyMappingData.Stories[i] = new KeyValuePair<string, bool>(text, inContext);
		}
		private void removeEntry(StoryMappingGameEntry entry)
		{
			int i = storyEntries.IndexOf(entry);

			Destroy(storyEntries[i].gameObject);
			storyEntries.RemoveAt(i);
			// The row and its pair are removed at the same index to keep the two lists aligned.
			storyMappingData.Stories.RemoveAt(i);
		}

		public override void Hide()
		{
			base.Hide();

			storyMappingData = null;
		}

		protected override bool validateData()
		{
			string errorKey = null;
			// Validation fails if any pair has empty text, or if no pair has its flag set to true.
			// It returns true only when both checks pass.
			if (storyMappingData.Stories.Exists(x => string.IsNullOrEmpty(x.Key)))
				errorKey = "error_story_mapping_null_story";
			else if (!storyMappingData.Stories.Exists(x => x.Value == true))
				errorKey = "error_story_mapping_no_out_of_context";
			else
				return true;

			this.ShowErrorDialog(errorKey.T());
			return false;
		}
	}
}
