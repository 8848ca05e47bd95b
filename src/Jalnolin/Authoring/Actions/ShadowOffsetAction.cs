/*
 * Undoable shadow offset change. Build it after the offset is applied: the current ShadowOffset
 * becomes the redo value and the passed offset is restored on Undo.
 */
using Jalnolin.Authoring.Ui;
using UnityEngine;

namespace Jalnolin.Authoring.Actions
{
    public class ShadowOffsetAction : ATextAction
    {
        private Vector2 oldValue;
        private Vector2 newValue;
        
        public ShadowOffsetAction(Element element, Vector2 oldValue) : base(element) {
            this.oldValue = oldValue;
            newValue = text.ShadowOffset;
        }
        public override void Redo() {
            text.ShadowOffset = newValue;
        }
        public override void Undo() {
            text.ShadowOffset = oldValue;
        }
    }    
}
