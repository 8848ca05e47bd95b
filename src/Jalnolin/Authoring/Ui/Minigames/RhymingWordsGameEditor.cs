/*
 * Editor for a rhyming-words game with two columns of word rows, each a text with a sound. Each
 * column's Transform keys both entryMap, holding its row widgets, and dataMap, holding its list in
 * rhymingWordsData. Rows and pairs are appended together, so a row's index in one list is its
 * index in the other. dataChanged finds the edited row's column and index and writes its text and
 * sound through dataMap, and validation fails if any pair in either column lacks text or sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
    public class RhymingWordsGameEditor : AMinigameEditor
    {
        #region Serialized Fields
        [SerializeField]
        private GameObject gameEntryPrefab;
        [SerializeField]
        private Transform leftColumnContainer;
        [SerializeField]
        private Transform rightColumnContainer;
        [SerializeField]
        private Button addWordsButton;
        [SerializeField]
        private SoundSelector soundSelector;
        #endregion

        #region Private Fields
        /// <summary>
        /// Both widget lists are created once in Awake and keep their keys for the life of the
        /// component; OnEnable only empties them.
        /// </summary>
        private readonly Dictionary<Transform, List<RhymingWordsGameEntry>> entryMap = new Dictionary<Transform, List<RhymingWordsGameEntry>>();
        /// <summary>
        /// Maps each column container to the matching list in rhymingWordsData. The lists are
        /// mapped in Open (again in Edit, to the edited game's) and unmapped in Hide.
        /// </summary>
        private readonly Dictionary<Transform, List<KeyValuePair<string, int?>>> dataMap = new Dictionary<Transform, List<KeyValuePair<string, int?>>>();
        private RhymingWords rhymingWordsData;
        #endregion

        #region Unity Lifecycle
        protected override void Awake()
        {
            base.Awake();
            addWordsButton.onClick.AddListener(addPairClicked);

            entryMap.Add(leftColumnContainer, new List<RhymingWordsGameEntry>());
            entryMap.Add(rightColumnContainer, new List<RhymingWordsGameEntry>());
        }
        #endregion

        #region Lifecycle
        protected override void OnEnable()
        {
            base.OnEnable();
            
            entryMap[leftColumnContainer].ForEach(x => Destroy(x.gameObject));
            entryMap[rightColumnContainer].ForEach(x => Destroy(x.gameObject));
            entryMap[leftColumnContainer].Clear();
            entryMap[rightColumnContainer].Clear();
        }
        #endregion

        #region Menu
        public override void Open(Action<Minigame> onOkClicked, Action onCancelClicked = null)
        {
            if (rhymingWordsData == null)
            {
                rhymingWordsData = new RhymingWords();
                minigameData = rhymingWordsData;
            }

            base.Open(onOkClicked, onCancelClicked);
            
            // Dictionary.Add throws if a key is already present, so each Open relies on Hide
            // having cleared dataMap. In Edit these point at the fresh game and are replaced right
            // after.
            dataMap.Add(leftColumnContainer, rhymingWordsData.LeftColumn);
            dataMap.Add(rightColumnContainer, rhymingWordsData.RightColumn);
        }

        public override void Edit(Minigame data, Action<Minigame> onOkClicked, Action onRemoveClicked, Action onCancelClicked = null)
        {
            base.Edit(data, onOkClicked, onRemoveClicked, onCancelClicked);

            rhymingWordsData = (RhymingWords) minigameData;
            // The indexer replaces the mapping made in Open, so edits reach the copy's columns.
            dataMap[leftColumnContainer] = rhymingWordsData.LeftColumn;
            dataMap[rightColumnContainer] = rhymingWordsData.RightColumn;

            // Each column is rebuilt on its own, so its row count follows its stored list.
            rhymingWordsData.LeftColumn.ForEach(x => addEntry(leftColumnContainer, x.Key, x.Value));
            rhymingWordsData.RightColumn.ForEach(x => addEntry(rightColumnContainer, x.Key, x.Value));
        }
        
        public override void Hide()
        {
            base.Hide();
            
            rhymingWordsData = null;
            // Empties dataMap so the next Open can add both keys again.
            dataMap.Clear();
        }
        #endregion

        #region Private Methods
        private void addPairClicked()
        {
            // One click adds a row to each column, growing both by one.
            addEntry(leftColumnContainer);
            addEntry(rightColumnContainer);
        }

        private void addEntry(Transform container, string text = null, int? sound = null)
        {
            RhymingWordsGameEntry entry = gameEntryPrefab.Spawn<RhymingWordsGameEntry>(container);
            entry.SoundSelector = soundSelector;
            entry.Sound = sound;
            entry.Text = text;
            entry.OnDataChanged += dataChanged;
            
            entryMap[container].Add(entry);
            // Only a new empty row appends a pair. Rows built from stored words already have one.
            if (text == null)
            {
                dataMap[container].Add(new KeyValuePair<string, int?>());
            }
        }

        private void dataChanged(RhymingWordsGameEntry entry)
        {
            Transform container = leftColumnContainer;
            // IndexOf returns -1 when the row is not in the left list; the second right-hand row
            // gives -1 there and 1 on the right, so RightColumn[1] is replaced.
            int index = entryMap[leftColumnContainer].IndexOf(entry);
            
            if (index == -1)
            {
                index = entryMap[rightColumnContainer].IndexOf(entry);
                container = rightColumnContainer;
            }

            dataMap[container][index] = new KeyValuePair<string, int?>(entry.Text, entry.Sound);
        }
        #endregion

        #region Overrides
        protected override bool validateData()
        {
            string errorEntry;

            // Checks both columns; an empty text or null sound anywhere fails, while empty columns
            // pass.
            bool hasInvalidWords = dataMap.Values.ToList().Exists(x => x.Exists(y => string.IsNullOrEmpty(y.Key) || !y.Value.HasValue));
            
            if (hasInvalidWords)
            {
                errorEntry = "error_rhyming_words_game_null_value";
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
