/*
 * Undoable video size change. Construct it before resizing: the constructor keeps the current
 * VideoSize as the undo value and Redo applies newValue.
 */
using Jalnolin.Authoring.Ui;
using UnityEngine;

namespace Jalnolin.Authoring.Actions
{
    public class VideoResizeAction : AVideoAction
    {
        private Vector2 newValue;
        private Vector2 oldValue;

        public VideoResizeAction(Element element, Vector2 newValue) : base(element) {
            this.newValue = newValue;
            this.oldValue = video.VideoSize;
        }
        public override void Redo() {
            video.VideoSize = newValue;
        }
        public override void Undo() {
            video.VideoSize = oldValue;
        }
    }
}
