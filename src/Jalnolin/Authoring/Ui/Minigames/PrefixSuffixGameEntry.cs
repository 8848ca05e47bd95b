/*
 * Toggle tile for one letter: a click flips IsSelected, shows or hides the selected background and
 * reports the new state through OnSelected. Setting IsSelected from code only updates the
 * background and raises no event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
    [RequireComponent(typeof(Button))]
    public class PrefixSuffixGameEntry : MonoBehaviour
    {
        #region Types
        public delegate void EntrySelectedDelegate(PrefixSuffixGameEntry entry, bool isSelected);
        #endregion
        
        #region Serialized Fields
        [SerializeField]
        private GameObject selectedBackground;
        #endregion

        #region Private Fields
        private Button button;
        private bool isSelected;
        #endregion

        #region Getters & Setter
        public string Text 
        { 
            // Uses button, which Awake assigns, so it only works after Awake has run.
            set { button.GetComponentInChildren<UnityEngine.UI.Text>().text = value; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                selectedBackground.SetActive(value);
            }
        }
        
        public EntrySelectedDelegate OnSelected { get; set; }
        #endregion

        #region Unity Lifecycle
        private void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(buttonClicked);

            // Applies the field's starting value so the background matches the state.
            IsSelected = isSelected;
        }
        #endregion

        #region Private Methods
        private void buttonClicked()
        {
            IsSelected = !isSelected;

            if (OnSelected != null)
            {
                OnSelected(this, IsSelected);
            }
        }
        #endregion
    }
}
