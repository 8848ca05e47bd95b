/*
 * Top menu bar. Close asks for confirmation before clearing the project id and requesting the
 * login scene, and the optional full-screen button posts a toggle message.
 */
using UnityEngine;
using UnityEngine.UI;
using Common = Jalnolin.Common;

namespace Jalnolin.Authoring.Ui
{
	public class MenuBar : MonoBehaviour
	{
		[SerializeField]
		private Button closeButton;

	    [SerializeField]
	    private Button fullscreenButton;

		private void Awake()
		{
			// Earlier runtime listeners are dropped so Close runs just this handler.
			closeButton.onClick.RemoveAllListeners();
			closeButton.onClick.AddListener(closeClicked);

            if (fullscreenButton != null)
            {
                fullscreenButton.onClick.AddListener(fullScreenClicked);
            }
		}
		
		private void Start()
        {
        }

		private void closeClicked()
		{
			this.ShowYesNoDialog("return_to_menu_prompt".T(), () =>
			{
                // Only on a yes answer, the project id is set to -1 before the scene change is
                // requested.
                Common.LoginCredentials.ProjectID = -1;
                this.Post(Events.ChangeScene, "login");
			});
		}

        private void fullScreenClicked()
        {
            this.PostMessage(Events.ToggleFullscreen);
        }
	}
}
