/*
 * Button that returns from the book player to the authoring scene; it is active only in Authoring
 * mode. A left click posts a scene change to "book-auth" with a callback that converts the book
 * data first out of player form and then into authoring form.
 */
using Jalnolin.Common;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using AuthoringBookDataManipulator = Jalnolin.Framework.AuthoringBookDataManipulator;

namespace Jalnolin.Player {
    /// <summary>
    /// Shown only in Authoring mode, where book-player is the preview of the edited book.
    /// </summary>
    public class ReturnToAuthoringButton : MonoBehaviour, IPointerClickHandler {
        private void Awake() {
            gameObject.SetActive(Config.ApplicationMode == ApplicationMode.Authoring);
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (eventData.button == PointerEventData.InputButton.Left) {
                returnToAuthoring();
            }
        }
        
        private void returnToAuthoring() {
            this.Post<string, System.Action<Book>>(Events.ChangeScene, "book-auth", delegate(Book bookData) {
                // Player-side serialization prep runs before authoring-side deserialization, so
                // the data passes back through the same form used between scenes.
                new PlayerBookDataManipulator().OnBeforeSerialization(ref bookData);
                new AuthoringBookDataManipulator().OnAfterDeserialization(ref bookData);
            });
        }
    }
}
