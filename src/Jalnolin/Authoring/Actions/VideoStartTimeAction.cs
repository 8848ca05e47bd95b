/*
 * Undoable video start time change. Construct it before changing the time: the current StartTime
 * is kept as the undo value and Redo applies newValue.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    public class VideoStartTimeAction : AVideoAction
    {
        private float newValue;
        private float oldValue;

        public VideoStartTimeAction(Element element, float newValue) : base(element) {
            this.newValue = newValue;
            this.oldValue = video.StartTime;
        }
        public override void Redo() {
            video.StartTime = newValue;
        }
        public override void Undo() {
            video.StartTime = oldValue;
        }
    }
}  
