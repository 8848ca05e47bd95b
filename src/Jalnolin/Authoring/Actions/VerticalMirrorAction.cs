/*
 * Undoable vertical mirror toggle using the image inherited from the base action. Redo writes the
 * chosen flag and Undo writes its opposite.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class VerticalMirrorAction : AImageAction
    {
        private bool newValue;
        
        public VerticalMirrorAction(Element element, bool newValue) : base(element) {
            this.newValue = newValue;
        }

        public override void Redo() {
            image.IsMirroredVertically = newValue;
        }

        public override void Undo() {
            image.IsMirroredVertically = !newValue;
        }
    }
}
