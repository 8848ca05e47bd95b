/*
 * Close button that asks for confirmation and, on yes, clears the selected project and posts a
 * scene change to "login".
 */
using Jalnolin.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Player {
    public class ReturnToMenuButton : MonoBehaviour {
        [SerializeField]
        private Button button;

        private void Awake() {
            // Removing earlier listeners first ensures a click runs closeClicked only once.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(closeClicked);
        }

        private void Start() {
            gameObject.SetActive(true);
        }

        private void closeClicked() {
            this.ShowYesNoDialog("return_to_menu_prompt".T(), delegate {
                // Setting -1 clears the project selection before leaving the scene.
                LoginCredentials.ProjectID = -1;
                this.Post(Events.ChangeScene, "login");
            });
        }
    }
}
