using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    /// <summary>
    /// Undoable playback speed change; construct before applying it so the current speed becomes
    /// the undo value.
    /// </summary>
    public class VideoPlaybackSpeedAction : AVideoAction
    {
        private float newValue;
        private float oldValue;

        /// <summary>
        /// Construct before Redo, since oldValue is read from the current playback speed here.
        /// </summary>
        public VideoPlaybackSpeedAction(Element element, float newValue) : base(element) {
            this.newValue = newValue;
            this.oldValue = video.PlaybackSpeed;
        }
        public override void Redo() {
            video.PlaybackSpeed = newValue;
        }
        public override void Undo() {
            video.PlaybackSpeed = oldValue;
        }
    }
}  
