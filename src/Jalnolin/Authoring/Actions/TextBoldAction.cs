/*
 * Undoable bold toggle. Redo sets IsBold to the chosen flag and Undo sets the opposite, with no
 * previous value stored.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions {
    public class TextBoldAction : ATextAction {
        
        private bool newValue;
        
        public TextBoldAction(Element element, bool newValue) : base(element) {
            this.newValue = newValue;
        }

        public override void Redo() {
            text.IsBold = newValue;
        }

        public override void Undo() {
            text.IsBold = !newValue;
        }
    }
}
