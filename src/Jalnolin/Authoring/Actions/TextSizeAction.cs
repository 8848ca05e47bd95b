/*
 * Undoable font size change. Construct it before resizing: the current FontSize is captured as the
 * undo value and newValue is applied on Redo.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class TextSizeAction : ATextAction
    {
        private float newValue;
        private float oldValue;
        
        public TextSizeAction(Element element, float newValue) : base(element) {
            this.newValue = newValue;
            this.oldValue = text.FontSize;
        }
        public override void Redo() {
            text.FontSize = newValue;
        }
        public override void Undo() {
            text.FontSize = oldValue;
        }
    }
}
