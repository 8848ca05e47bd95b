/*
 * Once at start, sets the sibling CanvasScaler to match width on screens narrower than its
 * reference resolution and height otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin
{
    [RequireComponent(typeof(CanvasScaler))]
    public class AutoCanvasScaler : MonoBehaviour
    {
        private CanvasScaler canvasScaler;

        private void Awake()
        {
            this.canvasScaler = this.GetComponent<CanvasScaler>();
        }

        private void Start()
        {
            float currentRatio = (float)Screen.width / Screen.height;
            float originalRatio = canvasScaler.referenceResolution.x / canvasScaler.referenceResolution.y;
            // For example, a 4:3 screen against a 16:9 reference gives 0 (width), and equal ratios
            // give 1 (height).
            canvasScaler.matchWidthOrHeight = currentRatio < originalRatio ? 0 : 1;
        }
    }
}
