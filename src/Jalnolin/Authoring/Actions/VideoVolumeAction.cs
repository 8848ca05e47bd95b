using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    /// <summary>
    /// Undoable volume change; construct before applying it so the current volume becomes the undo
    /// value.
    /// </summary>
    public class VideoVolumeAction : AVideoAction
    {
        private float newValue;
        private float oldValue;

        /// <summary>
        /// Construct before Redo, since the current volume is read here as the undo value.
        /// </summary>
        public VideoVolumeAction(Element element, float newValue) : base(element) {
            this.newValue = newValue;
            this.oldValue = video.Volume;
        }
        public override void Redo() {
            video.Volume = newValue;
        }
        public override void Undo() {
            video.Volume = oldValue;
        }
    }
}
