/*
 * Undoable underline toggle. Redo writes the chosen flag to IsUnderline, and Undo writes the
 * opposite flag instead of a recorded previous state.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class TextUnderlineAction : ATextAction
    {
        private bool newValue;

        public TextUnderlineAction(Element element, bool newValue)
            : base(element)
        {
            this.newValue = newValue;
        }
        public override void Redo()
        {
            text.IsUnderline = newValue;
        }
        public override void Undo()
        {
            text.IsUnderline = !newValue; 
        }
    }
}
