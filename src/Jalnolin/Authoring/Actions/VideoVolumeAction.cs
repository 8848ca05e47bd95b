using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    /// <summary>
    /// Undoable volume change; construct after applying it so the current volume becomes the redo
    /// value.
    /// </summary>
    public class VideoVolumeAction : AVideoAction
    {
        private float newValue;
        private float oldValue;

        /// <summary>
        /// Construct after the change, since the current volume is read here as the redo value.
        /// </summary>
        public VideoVolumeAction(Element element, float oldValue) : base(element) {
            this.oldValue = oldValue;
            this.newValue = video.Volume;
        }
        public override void Redo() {
            video.Volume = newValue;
        }
        public override void Undo() {
            video.Volume = oldValue;
        }
    }
}
