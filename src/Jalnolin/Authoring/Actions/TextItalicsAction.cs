/*
 * Undoable italics toggle. Redo writes the chosen flag to IsItalics, and Undo writes the opposite
 * flag instead of a recorded previous state.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class TextItalicsAction : ATextAction
    {
        private bool newValue;
        
        public TextItalicsAction(Element element, bool newValue)
            : base(element)
        {
            this.newValue = newValue;
        }
        public override void Redo()
        {
            text.IsItalics = newValue;
        }
        public override void Undo()
        {
            text.IsItalics = !newValue; 
        }
    }
}
