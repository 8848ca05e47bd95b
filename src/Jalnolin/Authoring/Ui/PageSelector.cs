/*
 * Lets the author pick the left or right page of a spread. Open stores the spread. For any spread
 * type other than Normal, when a callback is given, it answers at once with the left page, or the
 * right page when the left is null, and shows nothing. Otherwise it keeps both callbacks and shows
 * the dialog. Each of its three buttons runs its callback, if one was given, and then hides the
 * dialog.
 */
namespace Jalnolin.Authoring.Ui
{
    using System;
    using Framework;
    using UnityEngine;
    using UnityEngine.UI;

    public class PageSelector : MonoBehaviour, IPopupDialog, ICenteredDialog
    {
        [SerializeField]
        private Button leftPageButton;

        [SerializeField]
        private Button rightPageButton;

        [SerializeField]
        private Button closeButton;

        private Action onCancelClicked;

        private Action<Framework.Page> onPageSelected;

        private Framework.Spread spreadData;

        public RectTransform DialogRectTransform => (RectTransform)this.transform;

        private void Awake()
        {
            this.leftPageButton.onClick.AddListener(this.leftPageClicked);
            this.rightPageButton.onClick.AddListener(this.rightPageClicked);
            this.closeButton.onClick.AddListener(this.closeClicked);
        }

        public void Open(Framework.Spread spreadData, Action<Framework.Page> onPageSelected, Action onCancelClicked = null)
        {
            this.spreadData = spreadData;

            // Example: a non-Normal spread whose LeftPage is null reaches the callback with its
            // RightPage. A null onPageSelected always falls through to showing the dialog,
            // whatever the spread type.
            if (spreadData.Type != Framework.Spread.Types.Normal && onPageSelected != null)
            {
                onPageSelected(spreadData.LeftPage ?? spreadData.RightPage);
            }
            else
            {
                this.onCancelClicked = onCancelClicked;
                this.onPageSelected = onPageSelected;
                this.gameObject.SetActive(true);
            }
        }

        private void leftPageClicked()
        {
            if (this.onPageSelected != null)
            {
                this.onPageSelected(this.spreadData.LeftPage);
            }

            this.Hide();
        }

        private void rightPageClicked()
        {
            if (this.onPageSelected != null)
            {
                this.onPageSelected(this.spreadData.RightPage);
            }

            this.Hide();
        }

        private void closeClicked()
        {
            if (this.onCancelClicked != null)
            {
                this.onCancelClicked();
            }

            this.Hide();
        }

        /// <summary>
        /// Hide only deactivates the object. The stored callbacks stay until an Open that shows the
        /// dialog replaces them.
        /// </summary>
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }
    }
}
