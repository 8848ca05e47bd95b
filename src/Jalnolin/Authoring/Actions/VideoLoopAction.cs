/*
 * Undoable loop toggle on the element's video. Redo sets IsLoop to the chosen flag and Undo sets
 * its opposite.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class VideoLoopAction : AVideoAction
    {
        private bool newValue;

        public VideoLoopAction (Element element, bool newValue) : base(element) {
            this.newValue = newValue;
        }
        public override void Redo() {
            video.IsLoop = newValue;
        }
        public override void Undo() {
            video.IsLoop = !newValue;
        }
    }
}
