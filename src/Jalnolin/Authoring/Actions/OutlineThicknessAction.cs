/*
 * Undoable outline thickness change. Build it after the new thickness is set: the current
 * OutlineThickness becomes the redo value and the passed value is restored on Undo.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class OutlineThicknessAction : ATextAction
    {
        private float oldValue;
        private float newValue;
        
        public OutlineThicknessAction(Element element, float oldValue) : base(element) {
            this.oldValue = oldValue;
            newValue = text.OutlineThickness;
        }  
        public override void Redo() {
            text.OutlineThickness = newValue;
        }   
        public override void Undo() {
            text.OutlineThickness = oldValue; 
        }
    }    
}
