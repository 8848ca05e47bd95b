/*
 * Holds the theme toolbar's buttons and turns their clicks into MessageKit events such as
 * ChangeBookBackground or EditSpreadPlaylist, leaving the actual work to whichever receivers
 * observe them. Buttons are optional: any left unassigned in the inspector is skipped when
 * listeners are wired. The toolbar starts hidden and hides itself again whenever an
 * ElementSelected message arrives.
 */
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class BackgroundToolbar : MonoBehaviour, IMessageReceiver<Element>
    {
        [Header("Buttons")]
        [SerializeField] Button resetThemeButton;
        [SerializeField] Button bookBackgroundButton;
        [SerializeField] Button book3dRoomButton;
        [SerializeField] Button pageBackgroundButton;
        [SerializeField] Button page3dRoomButton;
        [SerializeField] Button bookFontStyleButton;
        [SerializeField] Button playlistButton;

        protected void Awake()
        {
            // The subscription is made before the object deactivates itself at the end of Awake,
            // and OnDestroy removes it again.
            this.AddObserver(Events.ElementSelected);

            if (resetThemeButton != null)
            {
                resetThemeButton.onClick.AddListener(resetThemeClicked);
            }

            if (bookBackgroundButton != null)
            {
                bookBackgroundButton.onClick.AddListener(bookBackgroundClicked);
            }

            if (book3dRoomButton != null)
            {
                book3dRoomButton.onClick.AddListener(book3dRoomClicked);
            }

            if (pageBackgroundButton != null)
            {
                pageBackgroundButton.onClick.AddListener(pageBackgroundClicked);
            }

            if (page3dRoomButton != null)
            {
                page3dRoomButton.onClick.AddListener(page3dRoomClicked);
            }

            if (bookFontStyleButton != null)
            {
                bookFontStyleButton.onClick.AddListener(bookFontStyleClicked);
            }

            if (playlistButton != null)
            {
                playlistButton.onClick.AddListener(playlistClicked);
            }

            // The toolbar is hidden once wiring is done, so it stays invisible until something
            // activates it. Awake does not run again on later activations, so each listener is
            // added only once.
            gameObject.SetActive(false);
        }
        
        void OnDestroy () 
        {
            this.RemoveObserver(Events.ElementSelected);
        }
        
        void playlistClicked()
        {
            this.PostMessage(Events.EditSpreadPlaylist);
        }

        void page3dRoomClicked() 
        {
        }

        void pageBackgroundClicked() 
        {
            this.PostMessage(Events.ChangePageBackground);
        }

        void bookFontStyleClicked() 
        {
            this.PostMessage(Events.ChangeBookFontStyle);
        }

        void book3dRoomClicked() 
        {
        }
        
        void bookBackgroundClicked() 
        {
            this.PostMessage(Events.ChangeBookBackground);
        }        
        
        void resetThemeClicked() 
        {
            this.PostMessage(Events.ResetBookBackground);
        }

        /// <summary>
        /// Any element selection closes the toolbar. The payload is not inspected, so this also
        /// happens when it is null.
        /// </summary>
        public void onMessageReceived(int messageType, Element payload)
        {
            if (messageType == (int) Events.ElementSelected)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
