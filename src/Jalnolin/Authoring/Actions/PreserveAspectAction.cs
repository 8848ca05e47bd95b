/*
 * Undoable preserve-aspect toggle on the element's Image. Redo sets the chosen flag, and Undo sets
 * the opposite flag rather than a stored previous value.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class PreserveAspectAction : AImageAction
    {
        private bool newValue;
        
        public PreserveAspectAction(Element element, bool newValue) : base(element) {
            image = element.Graphic.GetComponent<Ui.Image>();
            this.newValue = newValue;
        }

        public override void Redo() {
            image.PreserveAspect = newValue;
        }

        public override void Undo() {
            image.PreserveAspect = !newValue;
        }
    }
}
