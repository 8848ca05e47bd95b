using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
    /// <summary>
    /// Undoable playback speed change; construct after applying it so the current speed becomes
    /// the redo value.
    /// </summary>
    public class VideoPlaybackSpeedAction : AVideoAction
    {
        private float newValue;
        private float oldValue;

        /// <summary>
        /// Construct after the change, since newValue is read from the current playback speed here.
        /// </summary>
        public VideoPlaybackSpeedAction(Element element, float oldValue) : base(element) {
            this.oldValue = oldValue;
            this.newValue = video.PlaybackSpeed;
        }
        public override void Redo() {
            video.PlaybackSpeed = newValue;
        }
        public override void Undo() {
            video.PlaybackSpeed = oldValue;
        }
    }
}  
