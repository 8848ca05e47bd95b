/*
 * Adds a BoxCollider to the element's object and sizes it to the element's width and height, with
 * a fixed depth of COLLIDER_Z_SIZE.
 */
using UnityEngine;

namespace Jalnolin.Player.Rendering {
    public class ElementInteractionController {
        private const float COLLIDER_Z_SIZE = 1;
        private BoxCollider boxCollider;

        public ElementInteractionController(GameObject gameObject) {
            boxCollider = gameObject.AddComponent<BoxCollider>();
        }

        public void UpdateSize(Vector2 elementSize) {
            boxCollider.size = new Vector3(elementSize.x, elementSize.y, COLLIDER_Z_SIZE);
        }
    }
}
