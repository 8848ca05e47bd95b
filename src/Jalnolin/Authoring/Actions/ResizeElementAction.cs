/*
 * Undoable resize that restores size and position together. Build it after the resize, because the
 * element's current size and position become the redo values.
 */
using Jalnolin.Authoring.Ui;
using Jalnolin.Framework;
using UnityEngine;

namespace Jalnolin.Authoring.Actions
{
    public class ResizeElementAction : AElementAction
    {
        private Vector2 oldSize;
        private Vector2 newSize;
        private Vector2 oldPosition;
        private Vector2 newPosition;

        public ResizeElementAction(Element element, Vector3 oldSize, Vector3 oldPosition) : base(element) {
            // The Vector3 arguments narrow to the Vector2 fields, which keep only x and y.
            this.oldSize= oldSize;
            this.oldPosition = oldPosition;
            newSize = element.Size;
            newPosition = element.Position;
        }  
        public override void Redo() {
            element.Size = newSize;
            element.Position = newPosition;
        }
        public override void Undo() {         
            element.Size = oldSize; 
            element.Position = oldPosition;
        }
    }    
}
