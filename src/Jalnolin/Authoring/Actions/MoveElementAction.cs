/*
 * Undoable element move. Both directions post ElementMoved with the element and the position it
 * has just left, so Redo sends oldPosition and Undo sends newPosition.
 */
using Jalnolin.Authoring.Ui;
using Jalnolin.Framework;
using Prime31.MessageKitLite;
using UnityEngine;

namespace Jalnolin.Authoring.Actions {
    public class MoveElementAction : AElementAction {
        
        private Vector3 oldPosition;
        private Vector3 newPosition;
        
        /// <summary>
        /// Build it after the move, because the element's current position becomes the redo target.
        /// </summary>
        public MoveElementAction(Element element, Vector3 oldPosition) : base(element) {
            this.oldPosition = oldPosition;
            newPosition = element.Position;
        }
        
        public override void Redo() {
            element.Position = newPosition;
            MessageKitLite<Element, Vector3>.Post((int) Events.ElementMoved, element, oldPosition);
        }
        public override void Undo() {
            element.Position = oldPosition;
            MessageKitLite<Element, Vector3>.Post((int) Events.ElementMoved, element, newPosition);
        }
    }
}
