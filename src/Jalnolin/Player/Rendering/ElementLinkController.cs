/*
 * Holds a link and opens it with Application.OpenURL on interaction. A null or empty link does
 * nothing, and the controller always reports itself as interactable.
 */
using Jalnolin.Common;
using UnityEngine;

namespace Jalnolin.Player.Rendering {
    public class ElementLinkController : IInteractable {
        private string link;
        
        public bool CanInteract => true;
        
        public void UpdateLink(string link) {
            this.link = link;
        }

        public void Interact() {
            if (string.IsNullOrEmpty(link)) {
                return;
            }
            Application.OpenURL(link);
        }

        public void Stop() {
          
        }
    }
}
