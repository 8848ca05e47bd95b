/*
 * One editable row holding a text and an optional sound id, used by the rhyming, segmented and
 * match-the-blocks editors. Finishing a text edit, or choosing or clearing a sound, raises
 * OnDataChanged with the row, and the owner reads Text and Sound back. Setting Text or Sound from
 * code raises nothing.
 */
using System;
using Jalnolin.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
    [RequireComponent(typeof(InputField))]
    public class RhymingWordsGameEntry : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField]
        private InputField inputField;
        #endregion
        
        #region Getters & Setters
        public string Text 
        { 
            get { return inputField.text; }
            set { inputField.text = value; }
        }

        public int? Sound { get; set; }
        public SoundSelector SoundSelector { private get; set; }
        public Action<RhymingWordsGameEntry> OnDataChanged { get; set; }
        #endregion
        
        #region Unity Lifecycle
        private void Awake()
        {
            inputField.onEndEdit.AddListener(textChanged);
            // The first Button found on this object or its children becomes the sound picker.
            GetComponentInChildren<Button>().onClick.AddListener(selectSoundClicked);
        }
        #endregion

        #region Private Methods
        private void selectSoundClicked()
        {
            // With no sound the selector opens with just a pick callback; with one it opens on the
            // current sound and also gets a callback that clears it to null.
            if (!Sound.HasValue)
            {
                SoundSelector.Open(x => soundChanged(x));
            }
            else
            {
                SoundSelector.Open(Sound, () => soundChanged(null), x => soundChanged(x));
            }
        }

        private void soundChanged(int? newSoundId)
        {
            Sound = newSoundId;

            if (OnDataChanged != null)
            {
                OnDataChanged(this);
            }
        }

        /// <summary>
        /// The new text is not used here because the owner reads Text from the row.
        /// </summary>
        private void textChanged(string newText)
        {
            if (OnDataChanged != null)
            {
                OnDataChanged(this);
            }
        }
        #endregion
    }
}
