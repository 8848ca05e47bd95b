/*
 * Undoable text color change that finds the Text component on the element's graphic itself.
 * Construct it after recoloring, because the current color becomes the redo value and the passed
 * color is restored.
 */
using Jalnolin.Authoring.Ui;
using UnityEngine;

namespace Jalnolin.Authoring.Actions {
    public class TextColorAction : AElementAction {
        
        private Text text;
        private Color oldColor;
        private Color newColor;
        
        public TextColorAction(Element element, Color oldColor) : base(element) {
            text = element.Graphic.GetComponent<Text>();
            this.oldColor = oldColor;
            this.newColor = text.Color;
        }

        public override void Redo() {
            text.Color = newColor;
        }

        public override void Undo() {
            text.Color = oldColor;
        }
    }
}
