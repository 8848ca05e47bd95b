/*
 * Insert menu whose buttons each post one request message without data, for sound, animation,
 * minigame or link. Observers of those events decide what follows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Menus
{
	public class InsertMenu : MonoBehaviour
	{
		[SerializeField]
		private Button insertSoundButton;

        [SerializeField]
        private Button insertMinigameButton;

		[SerializeField]
		private Button insertAnimationButton;
        
        [SerializeField]
        private Button insertLinkButton;

		void Awake ()
		{
			// All four buttons are used here, so each must be assigned in the inspector or Awake
			// fails.
			insertSoundButton.onClick.AddListener(insertSoundClicked);
            insertAnimationButton.onClick.AddListener(insertAnimationClicked);
            insertMinigameButton.onClick.AddListener(insertMinigameClicked);
            insertLinkButton.onClick.AddListener(insertLinkClicked);
		}
        
        private void insertLinkClicked()
        {
            this.PostMessage(Events.InsertLinkRequested);
        }

        private void insertMinigameClicked()
        {
            this.PostMessage(Events.InsertMinigameRequested);
        }

		private void insertSoundClicked()
		{
			this.PostMessage(Events.InsertSoundRequested);
		}
		
		private void insertAnimationClicked()
		{
			this.PostMessage(Events.InsertAnimationRequested);
		}
	}
}
