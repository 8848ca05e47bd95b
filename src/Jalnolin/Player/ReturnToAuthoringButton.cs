using Jalnolin.Common;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using AuthoringBookDataManipulator = Jalnolin.Framework.AuthoringBookDataManipulator;

namespace Jalnolin.Player {
    /// <summary>
    /// Hidden on Awake, so it only shows if other code activates it.
    /// </summary>
    public class ReturnToAuthoringButton : MonoBehaviour, IPointerClickHandler {
        private void Awake() {
            gameObject.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (eventData.button == PointerEventData.InputButton.Left) {
                returnToAuthoring();
            }
        }
        
        private void returnToAuthoring() {
            // The book goes through the player serialization step and then the authoring
            // deserialization step, in that order.
            this.Post<string, System.Action<Book>>(Events.ChangeScene, "book-auth", delegate(Book bookData) {
                new PlayerBookDataManipulator().OnBeforeSerialization(ref bookData);
                new AuthoringBookDataManipulator().OnAfterDeserialization(ref bookData);
            });
        }
    }
}
