/*
 * Editor for a segmented-words game: a list of word rows, each a text with a sound, stored as
 * pairs in segmentedWordsData.Words. Row widgets and pairs are appended together, so a row's
 * position in entries is its index in Words, and changeData writes edits through it. Edit rebuilds
 * the rows from a copy of the stored game, and OK requires every pair to have both text and sound.
 */
using System;
using System.Collections.Generic;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
    public class SegmentedWordsGameEditor : AMinigameEditor
    {
        #region Serialized Fields
        [SerializeField]
        private GameObject gameEntryPrefab;
        [SerializeField]
        private Transform container;
        [SerializeField]
        private Button addEntryButton;
        [SerializeField]
        private SoundSelector soundSelector;
        #endregion

        #region Private Fields
        /// <summary>
        /// Typed view of minigameData; null after Hide so the next Open builds a new game.
        /// </summary>
        private SegmentedWords segmentedWordsData;
        private readonly List<RhymingWordsGameEntry> entries = new List<RhymingWordsGameEntry>();
        #endregion

        #region Unity Lifecycle
        protected override void Awake()
        {
            base.Awake();
            
            // Wrapped in a lambda because the optional parameters prevent binding the method
            // directly; text and sound stay null, so a pair is appended.
            addEntryButton.onClick.AddListener(() => addEntryClicked());
        }
        #endregion

        #region Lifecycle
        protected override void OnEnable()
        {
            base.OnEnable();
            
            entries.ForEach(x => Destroy(x.gameObject));
            entries.Clear();
        }
        #endregion
        
        #region Menu
        public override void Open(Action<Minigame> onOkClicked, Action onCancelClicked = null)
        {
            if (segmentedWordsData == null)
            {
                segmentedWordsData = new SegmentedWords();
                minigameData = segmentedWordsData;
            }

            base.Open(onOkClicked, onCancelClicked);
        }

        public override void Edit(Minigame data, Action<Minigame> onOkClicked, Action onRemoveClicked, Action onCancelClicked = null)
        {
            base.Edit(data, onOkClicked, onRemoveClicked, onCancelClicked);

            segmentedWordsData = (SegmentedWords) minigameData;

            // Stored pairs carry their text, so only widgets are added and row i maps to Words[i].
            foreach (KeyValuePair<string, int?> pair in segmentedWordsData.Words)
            {
                addEntryClicked(pair.Key, pair.Value);
            }
        }
        #endregion
        
        #region Private Methods
        private void addEntryClicked(string text = null, int? sound = null)
        {
            RhymingWordsGameEntry entry = gameEntryPrefab.Spawn<RhymingWordsGameEntry>(container);
            entry.Text = text;
            entry.Sound = sound;
            entry.SoundSelector = soundSelector;
            entry.OnDataChanged += changeData;
            entries.Add(entry);

            // Only a new empty row appends a pair; rebuilt rows already have theirs.
            if(text == null)
                segmentedWordsData.Words.Add(new KeyValuePair<string, int?>());
        }

        private void changeData(RhymingWordsGameEntry entry)
        {
            // Editing the second row replaces Words[1] with that row's current text and sound.
            int index = entries.IndexOf(entry);
            segmentedWordsData.Words[index] = new KeyValuePair<string, int?>(entry.Text, entry.Sound);
        }
        #endregion
        
        #region Interface Implementations
        public override void Hide()
        {
            base.Hide();
            segmentedWordsData = null;
        }
        #endregion
        
        #region Overrides
        protected override bool validateData()
        {
            string errorEntry;
            
            // An empty Words list passes; one pair with a null sound fails.
            if (segmentedWordsData.Words.Exists(x => string.IsNullOrEmpty(x.Key) || !x.Value.HasValue))
            {
                errorEntry = "error_segmented_words_null_entry";
            }
            else
            {
                return true;
            }

            this.ShowErrorDialog(errorEntry.T());
            return false;
        }
        #endregion
    }
}
