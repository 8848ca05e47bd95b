/*
 * Undoable rotation. Construct it after rotating: the element's current Rotation is captured as
 * the redo angle, and the passed angle is restored on Undo.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions {
    public class RotateElementAction : AElementAction {
      
        private float oldAngle;
        private float newAngle;
        
        public RotateElementAction(Element element, float oldAngle) : base(element) {
            this.oldAngle = oldAngle;
            newAngle = element.Rotation;
        }
        
        public override void Redo() {
            element.Rotation = newAngle;
        }
        public override void Undo() {
            element.Rotation = oldAngle;
        }
    }
}
