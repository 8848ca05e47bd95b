/*
 * Undoable alignment change. Construct it before applying the new alignment: the constructor
 * records the text's current alignment as the undo value, and Redo then applies newValue.
 */
using Jalnolin.Authoring.Ui;
using TMPro;

namespace Jalnolin.Authoring.Actions {
    public class TextAlignmentAction : ATextAction {
        
        private TextAlignmentOptions newValue;
        private TextAlignmentOptions oldValue;
        
        public TextAlignmentAction(Element element, TextAlignmentOptions newValue) : base(element) {
            this.newValue = newValue;
            this.oldValue = text.Alignment;
        }
        public override void Redo() {
            text.Alignment = newValue;   
        }

        public override void Undo() {
            text.Alignment = oldValue;
        }
    }
}
