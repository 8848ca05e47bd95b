/*
 * Undoable outline color change. Create it once the new color is applied: the constructor reads
 * the text's current outline color for Redo and keeps the passed color for Undo.
 */
using Jalnolin.Authoring.Ui;
using UnityEngine;

namespace Jalnolin.Authoring.Actions
{
    public class OutlineColorAction : ATextAction
    {  
        private Color oldColor;
        private Color newColor;   
         
        public OutlineColorAction(Element element, Color oldColor) : base(element) {
            this.oldColor = oldColor;
            newColor = text.OutlineColor;
        }
        public override void Redo() {
            text.OutlineColor = newColor;
        }
        public override void Undo() {
            text.OutlineColor = oldColor;
        }
    }  
}
