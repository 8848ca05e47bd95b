/*
 * Editor for a match-the-blocks game: a list of word rows, each a text with a sound, plus one hint
 * image and one game sound. Row widgets in entries and pairs in matchTheBlocksData.Blocks are
 * appended together, so a row's position in entries is its index in Blocks, and changeData writes
 * edits through that index. Edit rebuilds the rows from a copy of the stored game, and
 * validateData rejects any block that lacks its text or sound.
 */
using System;
using System.Collections.Generic;
using Jalnolin.Common;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
    public class MatchTheBlocksGameEditor : AMinigameEditor
    {
        #region Serialized Fields
        [SerializeField]
        private GameObject gameEntryPrefab;
        [SerializeField]
        private Transform container;
        [SerializeField]
        private Button addEntryButton;
        [SerializeField]
        private TextImageGameImageButton addImageButton;
        [SerializeField]
        private Button addSoundButton;
        [SerializeField]
        private ImageSelector imageSelector;
        [SerializeField]
        private SoundSelector soundSelector;
        #endregion

        #region Private Fields
        private readonly List<RhymingWordsGameEntry> entries = new List<RhymingWordsGameEntry>();
        /// <summary>
        /// Same object as minigameData, typed; null between Hide and the next Open, which is when
        /// Open builds a fresh game.
        /// </summary>
        private MatchTheBlocks matchTheBlocksData;
        #endregion

        #region Unity Lifecycle
        protected override void Awake()
        {
            base.Awake();
            
            // The lambda is needed because a method with optional parameters cannot bind to the
            // parameterless click action; text and sound stay null, so a new empty block is
            // appended.
            addEntryButton.onClick.AddListener(() => addEntryClicked());
            addImageButton.ImageSelector = imageSelector;
            addImageButton.OnImageSelected += changeImage;
            addSoundButton.onClick.AddListener(addSoundClicked);
        }
        #endregion

        #region Lifecycle
        protected override void OnEnable()
        {
            base.OnEnable();
            
            entries.ForEach(x => Destroy(x.gameObject));
            entries.Clear();
            addImageButton.ImageId = -1;
            addSoundButton.GetComponentInChildren<UnityEngine.UI.Text>().text = "match_the_blocks_word_sound".T();
        }
        #endregion
        
        #region Menu
        public override void Open(Action<Minigame> onOkClicked, Action onCancelClicked = null)
        {
            if (matchTheBlocksData == null)
            {
                matchTheBlocksData = new MatchTheBlocks();
                minigameData = matchTheBlocksData;
            }

            base.Open(onOkClicked, onCancelClicked);
        }

        public override void Edit(Minigame data, Action<Minigame> onOkClicked, Action onRemoveClicked, Action onCancelClicked = null)
        {
            base.Edit(data, onOkClicked, onRemoveClicked, onCancelClicked);

            matchTheBlocksData = (MatchTheBlocks) minigameData;

            // Blocks that have a non-null text only add a widget, so Blocks keeps its length and
            // row i maps to Blocks[i].
            foreach (KeyValuePair<string, int?> block in matchTheBlocksData.Blocks)
            {
                addEntryClicked(block.Key, block.Value);
            }
            
            addImageButton.ImageId = matchTheBlocksData.HintImageId;
            addImageButton.Image = ImageLibrary.Instance.GetAsset(matchTheBlocksData.HintImageId);

            // Going through changeSound sets the button label to the stored sound's name and
            // writes the same value back.
            changeSound(matchTheBlocksData.Sound);
        }

        public override void Hide()
        {
            base.Hide();
            matchTheBlocksData = null;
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

            // Only a new empty row appends a pair; rows rebuilt from stored blocks already have
            // one.
            if(text == null)
                matchTheBlocksData.Blocks.Add(new KeyValuePair<string, int?>());
        }

        private void changeData(RhymingWordsGameEntry entry)
        {
            // IndexOf gives the row's position, equal to its index in Blocks while both lists grow
            // together; editing the third row replaces Blocks[2] with its current text and sound.
            int index = entries.IndexOf(entry);
            matchTheBlocksData.Blocks[index] = new KeyValuePair<string, int?>(entry.Text, entry.Sound);
        }

        private void changeImage(TextImageGameImageButton button)
        {
            matchTheBlocksData.HintImageId = button.ImageId;
        }

        private void addSoundClicked()
        {
            // When the stored sound is 0 the selector opens with only a pick callback; otherwise,
            // null included, it opens on the current sound with an extra callback that sets the
            // sound to 0.
            if (matchTheBlocksData.Sound.HasValue && matchTheBlocksData.Sound.Value == 0)
            {
                soundSelector.Open(x => changeSound(x));
            }
            else
            {
                soundSelector.Open(matchTheBlocksData.Sound, () => changeSound(0), x => changeSound(x));
            }
        }

        private void changeSound(int? sound)
        {
            // The label is the Name found by id in AudioLibrary.Instance.Sounds, or the default
            // key through T() when the sound is null.
            addSoundButton.GetComponentInChildren<UnityEngine.UI.Text>().text = sound.HasValue ? AudioLibrary.Instance.Sounds[sound.Value].Name : "match_the_blocks_word_sound".T();
            matchTheBlocksData.Sound = sound;
        }
        #endregion

        #region Overrides
        protected override bool validateData()
        {
            string errorEntry;
            
            // An empty Blocks list passes, and the hint image and game sound are not checked.
            if (matchTheBlocksData.Blocks.Exists(x => string.IsNullOrEmpty(x.Key) || !x.Value.HasValue))
            {
                errorEntry = "error_match_the_blocks_null_entry";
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
