/*
 * Keeps a tooltip panel following the mouse inside ParentRect and sized to its text. Setting Text
 * fills the label, schedules a resize for the end of the frame and flags a re-anchor. Update
 * applies the re-anchor once: it moves the pivot and anchors to the corner facing the parent's
 * local origin and mirrors positionOffset to match. On every frame it places the pivot at the
 * pointer plus that stored offset.
 */
using System.Collections;
using Jalnolin.Authoring;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    [RequireComponent(typeof(RectTransform))]
    public class TooltipPopup : MonoBehaviour
    {
        #region Inspector Variables
        [SerializeField] private UnityEngine.UI.Text text;

        [SerializeField] private Vector2 sizeOffset;

        [SerializeField] private Vector2 positionOffset;
        #endregion

        #region Private Fields
        private RectTransform rectTransform;
        private RectTransform textRectTransform;
        private bool reset;
        private Vector2 modifiedOffset;
        #endregion

        #region Accessors
        public RectTransform ParentRect { private get; set; }
        public string Text { set 
            { 
                text.text = value.T(); 
                // Calling Update directly applies the new pivot and position in this frame rather
                // than the next one.
                StartCoroutine(resize());
                reset = true;
                Update();
            } }
        #endregion

        #region Unity Methods
        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();            
            textRectTransform = (RectTransform)text.transform;
        }

        private void Update()
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ParentRect, Input.mousePosition, Camera.main, out Vector2 localMousePosition);

            if (reset)
            {
                var pivot = new Vector2(localMousePosition.x < 0 ? 0 : 1, localMousePosition.y < 0 ? 0 : 1 );
                rectTransform.SetPivot(pivot);
                rectTransform.anchorMin = pivot;
                rectTransform.anchorMax = pivot;
                // Example: positionOffset (10, 10) with the pointer at (-200, 50) gives pivot (0,
                // 1) and offset (10, -10), so the panel's top-left corner lands at (-190, 40).
                modifiedOffset = new Vector2(localMousePosition.x < 0 ? positionOffset.x : positionOffset.x * -1, localMousePosition.y < 0 ? positionOffset.y : positionOffset.y * -1);
                reset = false;
            }

            rectTransform.localPosition = localMousePosition + modifiedOffset;
        }
        #endregion

        #region Internal Methods
        private IEnumerator resize()
        {
            // The label's size is read only after the rest of the frame has run, not while it
            // still holds the size it had before the new text.
            yield return new WaitForEndOfFrame();
            rectTransform.sizeDelta = textRectTransform.sizeDelta + sizeOffset;
        }
        #endregion
    }
}
