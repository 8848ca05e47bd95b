/*
 * Undoable font change by name. Create it before switching fonts: the current FontName is saved
 * here as the undo value and Redo applies newValue.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions 
{
    public class TextFontAction : ATextAction {
        
        private string newValue;
        private string oldValue;
        
        public TextFontAction(Element element, string newValue) : base(element) {
            this.newValue = newValue;
            this.oldValue = text.FontName;
        }
        public override void Redo() {
            text.FontName = newValue;
        }

        public override void Undo() {
            text.FontName = oldValue;
        }
    }
}
