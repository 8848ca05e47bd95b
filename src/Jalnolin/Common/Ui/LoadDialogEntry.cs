/*
 * Shows one book file in the load dialog, displaying its file name and switching its background
 * between the normal and the selected colour. A click is passed to whatever is attached to
 * OnSelect.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
    /// <summary>
    /// Script for a single entry in the LoadDialog's list of books to load.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class LoadDialogEntry : MonoBehaviour
    {
        private string path;

        [SerializeField]
        private Image m_Image;

        [SerializeField]
        private Text text;
        
        [SerializeField]
        private Color selectedColor;

        private Color originalColor;

        public delegate void OnEntrySelected(LoadDialogEntry entry);

        public string Path
        {
            get { return path; }
            set
            {
                path = value;
                // Only the file name is shown, so "/data/story.book" displays as "story.book".
                text.text = System.IO.Path.GetFileName(value);
            }
        }

        public bool IsSelected
        {
            set { m_Image.color = value ? selectedColor : originalColor; }
        }

        public OnEntrySelected OnSelect { get; set; }

        public void Awake()
        {
            m_Image = GetComponent<Image>();
            // The image's starting colour is saved here and used again whenever the entry is
            // deselected.
            originalColor = m_Image.color;
            GetComponent<Button>().onClick.AddListener(onClick);
            IsSelected = false;
        }

        private void onClick()
        {
            if (OnSelect != null)
            {
                OnSelect(this);
            }
        }
    }
}
