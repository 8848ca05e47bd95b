/*
 * Shifts an element's x coordinate by half the page width between workspace space and page-data
 * space, with the sign set by page side; y and z pass through. For example, with pageWidth 800 on
 * a Left page, workspace x 100 becomes data x 500, and on a Right page it becomes -300.
 */
using Jalnolin.Framework;
using UnityEngine;

namespace Jalnolin.Player {
    public class ElementPositionConverter {
        private float pageWidth;
        private Page.Types pageType;

        public ElementPositionConverter(float pageWidth, Page.Types pageType) {
            this.pageWidth = pageWidth;
            this.pageType = pageType;
        }
        
        public Vector3 fromWorkspacePosition(Vector3 workspacePosition) {
            return convert(workspacePosition, true);
        }

        public Vector3 toWorkspacePosition(Vector3 dataPosition) {
            return convert(dataPosition, false);
        }

        private Vector3 convert(Vector3 position, bool fromWorkspace) {
            // Dividing by -2 for any page type other than Left flips the sign of the shift.
            var halfPageWidth = pageWidth / (pageType == Page.Types.Left ? 2 : -2);
            var convertedX = position.x + (fromWorkspace ? halfPageWidth : halfPageWidth * -1);
            return new Vector3(convertedX, position.y, position.z);
        }
    }
}
