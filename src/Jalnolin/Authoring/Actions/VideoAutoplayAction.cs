/*
 * Undoable autoplay toggle on the element's video. Redo sets IsAutoPlay to the chosen flag and
 * Undo sets the opposite one.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class VideoAutoplayAction : AVideoAction
    {
        private bool newValue;

        public VideoAutoplayAction(Element element, bool newValue) : base(element) {
            this.newValue = newValue;
        }
        public override void Redo() {
            video.IsAutoPlay = newValue;
        }
        public override void Undo() {
            video.IsAutoPlay = !newValue;
        }
    }
}
