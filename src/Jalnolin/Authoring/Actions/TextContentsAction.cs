/*
 * Undoable edit of the displayed text. Construct it before the edit takes effect: the constructor
 * saves the current DisplayedText as the undo value and Redo writes newValue.
 */
using Jalnolin.Authoring.Ui;
using UnityEngine;

namespace Jalnolin.Authoring.Actions
{
    public class TextContentsAction : ATextAction
    {
        private string newValue;
        private string oldValue;
        
        public TextContentsAction(Element element, string newValue) : base(element) {
            this.newValue = newValue;
            oldValue = text.DisplayedText;
        }
        public override void Redo() {
            text.DisplayedText = newValue;
        }

        public override void Undo() {
            text.DisplayedText = oldValue;
        }
    }
}
