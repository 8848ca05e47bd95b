/*
 * Undoable horizontal mirror toggle. The constructor fetches the element's Image, Redo writes the
 * chosen flag, and Undo writes its negation instead of a recorded old value.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class HorizontalMirrorAction : AImageAction
    {
        private bool newValue;
        
        public HorizontalMirrorAction(Element element, bool newValue) : base(element) {
            image = element.Graphic.GetComponent<Ui.Image>();
            this.newValue = newValue;
        }

        public override void Redo() {
            image.IsMirroredHorizontaly = newValue;
        }

        public override void Undo() {
            image.IsMirroredHorizontaly = !newValue;
        }
    }
}
