/*
 * Undoable shadow color change. Create it after recoloring: the constructor reads the text's
 * current ShadowColor for Redo and keeps the passed color for Undo.
 */
using Jalnolin.Authoring.Ui;
using UnityEngine;

namespace Jalnolin.Authoring.Actions
{
    public class ShadowColorAction : ATextAction
    {
        private Color oldColor;
        private Color newColor;
        
        public ShadowColorAction(Element element, Color oldColor) : base(element) {
            this.oldColor = oldColor;
            newColor = text.ShadowColor;
        }
        public override void Redo() {
            text.ShadowColor = newColor;  
        }  
        public override void Undo() {         
            text.ShadowColor = oldColor;  
        }
    }
}
