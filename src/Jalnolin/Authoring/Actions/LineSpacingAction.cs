/*
 * Undoable line spacing change. Build it after applying the new spacing: the constructor reads the
 * text's current spacing as the redo value and takes the old spacing as an argument.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class LineSpacingAction : ATextAction
    {
        private float oldValue;
        private float newValue;
        
        public LineSpacingAction(Element element, float oldValue) : base(element) {
            this.oldValue = oldValue;
            newValue = text.LineSpacing;
        }  
        public override void Redo() {
            text.LineSpacing = newValue;
        }
        public override void Undo() {
            text.LineSpacing = oldValue;
        }
    }  
    
}
