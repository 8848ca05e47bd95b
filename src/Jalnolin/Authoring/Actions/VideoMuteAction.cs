/*
 * Undoable mute toggle on the element's video. Redo sets IsMute to the chosen flag and Undo sets
 * its opposite.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class VideoMuteAction : AVideoAction
    {
        private bool newValue;

        public VideoMuteAction (Element element, bool newValue) : base(element) {
            this.newValue = newValue;
        }
        public override void Redo() {
            video.IsMute = newValue;
        }
        public override void Undo() {
            video.IsMute = !newValue;
        }
    }
}
