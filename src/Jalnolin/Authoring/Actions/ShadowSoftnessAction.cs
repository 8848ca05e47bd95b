/*
 * Undoable shadow softness change. Construct it after the change: the text's current
 * ShadowSoftness is read as the redo value and the passed value is restored on Undo.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class ShadowSoftnessAction : ATextAction
    {
        private float oldValue;
        private float newValue;
        
        public ShadowSoftnessAction(Element element, float oldValue) : base(element) {
            this.oldValue = oldValue;
            newValue = text.ShadowSoftness;
        }        
        public override void Redo() {
            text.ShadowSoftness = newValue;
        }
        public override void Undo() {
            text.ShadowSoftness = oldValue;
        }
    }
}
