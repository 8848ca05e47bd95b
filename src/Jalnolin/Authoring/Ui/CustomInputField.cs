/*
 * An InputField that keeps its last non-empty selection range after focus moves, so other controls
 * can still read the selected text. Update copies the anchor and focus positions each frame while
 * either is non-zero, and enabling the field clears the stored range.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class CustomInputField : InputField, IDeselectHandler
    {
        public int CaretPosition => caretPosition;
        public int SelectionStart { get; private set;}
        public int SelectionEnd { get; private set;}
        public string SelectedString 
        {
            get 
            {
                if (SelectionStart == SelectionEnd) {
                    return string.Empty;
                }
                // A backwards selection is normalised in the stored properties themselves, e.g.
                // anchor 5 and focus 2 become start 2 and end 5, giving text.Substring(2, 3).
                if (SelectionStart > SelectionEnd) 
                {
                    var tempValue = SelectionStart;
                    SelectionStart = SelectionEnd;
                    SelectionEnd = tempValue;
                }
                
                // A stale range that reaches past the current text yields an empty string instead
                // of throwing.
                if (string.IsNullOrEmpty(text) || SelectionEnd > text.Length) 
                {
                    return string.Empty;
                }
                
                return text.Substring(SelectionStart, SelectionEnd - SelectionStart);
            }
        }
    
        void Update()
        {
            // Not updated while both ends are zero, as they are once focus has moved elsewhere, so
            // the last range is kept.
            if (selectionAnchorPosition != 0 || selectionFocusPosition != 0)
            {
                SelectionStart = selectionAnchorPosition;
                SelectionEnd = selectionFocusPosition;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ClearSelection();
        }

        public void ClearSelection()
        {
            SelectionStart = 0;
            SelectionEnd = 0;
        }
    }
}
