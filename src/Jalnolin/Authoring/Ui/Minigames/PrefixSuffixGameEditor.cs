/*
 * Editor for a prefix-suffix game: typing a word rebuilds one selectable tile per letter, and the
 * tiles the author selects are stored as indices in CorrectIndices. parseWord resets the indices
 * and tiles on every change to the word field, so Edit saves the stored indices, sets the word,
 * reselects the tiles and then restores the list. Only a non-empty word is required for OK.
 */
using System.Collections.Generic;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
    public class PrefixSuffixGameEditor : AMinigameEditor
    {
        #region Serialized Fields
        [SerializeField]
        private InputField wordField;
        [SerializeField]
        private GameObject letterPrefab;
        [SerializeField]
        private Transform letterContainer;
        #endregion

        #region Private Fields
        private readonly List<PrefixSuffixGameEntry> entries = new List<PrefixSuffixGameEntry>();
        private PrefixSuffix prefixSuffixData;
        #endregion

        #region Unity Lifecycle
        protected override void Awake()
        {
            base.Awake();
            
            // onValueChanged fires on every change, including text set from code, so each
            // keystroke and each assignment to wordField.text rebuilds the tiles.
            wordField.onValueChanged.AddListener(parseWord);
        }
        #endregion

        #region Lifecycle
        protected override void OnEnable()
        {
            base.OnEnable();
            
            entries.ForEach(x => Destroy(x.gameObject));
            entries.Clear();
            wordField.text = string.Empty;
        }
        #endregion

        #region Menu
        public override void Open(System.Action<Minigame> onOkClicked, System.Action onCancelClicked = null)
        {
            if (prefixSuffixData == null)
            {
                prefixSuffixData = new PrefixSuffix();
                minigameData = prefixSuffixData;
            }

            base.Open(onOkClicked, onCancelClicked);
        }

        public override void Edit(Minigame data, System.Action<Minigame> onOkClicked, System.Action onRemoveClicked, System.Action onCancelClicked = null)
        {
            base.Edit(data, onOkClicked, onRemoveClicked, onCancelClicked);

            prefixSuffixData = (PrefixSuffix) minigameData;
            
            // A copy is taken because setting wordField.text below runs parseWord, which clears
            // CorrectIndices and rebuilds the tiles.
            var oldCorrectIndices = new List<int>(prefixSuffixData.CorrectIndices);
            
            wordField.text = prefixSuffixData.Word;
            
            // Setting IsSelected raises no OnSelected, so selectLetter never sees these selections
            // and the saved list is assigned back afterwards.
            foreach (int oldCorrectIndex in oldCorrectIndices)
            {
                entries[oldCorrectIndex].IsSelected = true;
            }

            prefixSuffixData.CorrectIndices = oldCorrectIndices;
        }

        public override void Hide()
        {
            base.Hide();

            prefixSuffixData = null;
        }
        #endregion

        #region Private Methods
        private void parseWord(string word)
        {
            prefixSuffixData.Word = word;
            prefixSuffixData.CorrectIndices.Clear();
            
            entries.ForEach(x => Destroy(x.gameObject));
            entries.Clear();

            if (string.IsNullOrEmpty(word))
            {
                return;
            }

            // Only letters get tiles, so indices count letters, not characters: for "re-do" the
            // tiles are r, e, d, o, and d has index 2 though it is character 3.
            for (int i = 0; i < word.Length; i++)
            {
                if (!char.IsLetter(word[i]))
                {
                    continue;
                }
                
                PrefixSuffixGameEntry entry = letterPrefab.Spawn<PrefixSuffixGameEntry>(letterContainer);
                entry.Text = word[i].ToString();
                entry.OnSelected += selectLetter;
                entries.Add(entry);
            }
        }

        private void selectLetter(PrefixSuffixGameEntry entry, bool isSelected)
        {
            // Selecting appends the index in click order; deselecting removes its first
            // occurrence.
            int index = entries.IndexOf(entry);

            if (isSelected)
            {
                prefixSuffixData.CorrectIndices.Add(index);
            }
            else
            {
                prefixSuffixData.CorrectIndices.Remove(index);
            }
        }
        #endregion

        #region Overrides
        protected override bool validateData()
        {
            string errorEntry;
            
            // Selections are not checked, so a word with no selected letter passes.
            if (string.IsNullOrEmpty(prefixSuffixData.Word))
            {
                errorEntry = "error_prefix_suffix_word_empty";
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
