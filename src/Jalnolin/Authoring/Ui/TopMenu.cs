using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Manages particular menu instance.
    /// </summary>
    public class TopMenu : MonoBehaviour
    {
        #region Inspector Variables
        /// <summary>
        /// Background gameobject.
        /// </summary>
        [SerializeField] private GameObject background;

        /// <summary>
        /// Menu name text.
        /// </summary>
        [SerializeField] private UnityEngine.UI.Text text;

        /// <summary>
        /// Text color when menu is open.
        /// </summary>
        [SerializeField] private Color openColor;

        /// <summary>
        /// Text color when menu is closed.
        /// </summary>
        [SerializeField] private Color closedColor;

        /// <summary>
        /// Menu items.
        /// </summary>
        [SerializeField] private GameObject contents;
        #endregion

        #region Private Fields
        /// <summary>
        /// Indicates if this menu is open.
        /// </summary>
        private bool isOpen;
        #endregion

        #region Internal Methods
        /// <summary>
        /// Accessor for isOpen.
        /// </summary>
        public bool IsOpen { get { return isOpen; } set { isOpen = value; updateState(isOpen); } }

        /// <summary>
        /// Helper method to update inspector variables according to open/closed state.
        /// </summary>
        /// <param name="open">Open state.</param>
        private void updateState(bool open)
        {
            // Background and contents are optional. Only the text is required.
            if (background != null)
            {
                background.SetActive(open);
            }
            if (contents != null)
            {
                contents.SetActive(open);
            }
            // Text colour is always updated, so text must be assigned.
            text.color = open ? openColor : closedColor;
        }
        #endregion
    }
}
