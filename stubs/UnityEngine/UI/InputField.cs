// Stand-in for Unity's UnityEngine.UI.InputField: its text with onValueChanged, the caret and
// selection, characterLimit, and focus. Selecting the field (a click) focuses it and selects all
// its text; losing focus ends the edit and fires onEndEdit. EventSystem.Type types into it (or empties
// it), EventSystem.SelectText selects part of its text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        // Anchor and focus ends of the selection; equal when it is just the caret.
        private int m_CaretPosition;
        private int m_CaretSelectPosition;
        private bool m_AllowInput;

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value)
                    return;
                value = value ?? string.Empty;
                m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
                m_CaretPosition = Math.Min(m_CaretPosition, m_Text.Length);
                m_CaretSelectPosition = Math.Min(m_CaretSelectPosition, m_Text.Length);
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        [Obsolete("onValueChange has been renamed to onValueChanged")]
        public OnChangeEvent onValueChange
        {
            get { return onValueChanged; }
            set { onValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public bool isFocused
        {
            get { return m_AllowInput; }
        }

        public int caretPosition
        {
            get { return m_CaretSelectPosition; }
        }

        public int selectionAnchorPosition
        {
            get { return m_CaretPosition; }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretSelectPosition; }
        }

        // Focus: the field becomes the selected object and all its text is selected.
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || m_AllowInput)
                return;
            m_AllowInput = true;
            EventSystem system = EventSystem.current;
            if (system != null && system.currentSelectedGameObject != gameObject)
                system.SetSelectedGameObject(gameObject, null);
            m_CaretPosition = m_Text.Length;
            m_CaretSelectPosition = 0;
        }

        // End of the edit: focus is dropped and onEndEdit gets the text.
        public void DeactivateInputField()
        {
            if (!m_AllowInput)
                return;
            m_AllowInput = false;
            m_CaretPosition = m_CaretSelectPosition = 0;
            m_OnEndEdit.Invoke(m_Text);
        }

        // A selection made with the mouse or the arrow keys while focused: anchor and focus ends,
        // held within the text.
        internal void SetSelection(int anchor, int focus)
        {
            if (!m_AllowInput)
                return;
            m_CaretPosition = Math.Max(0, Math.Min(anchor, m_Text.Length));
            m_CaretSelectPosition = Math.Max(0, Math.Min(focus, m_Text.Length));
        }

        // One typed character: it replaces the selection, or is dropped at the character limit.
        internal void Append(char c)
        {
            if (!m_AllowInput)
                return;
            int start = Math.Min(m_CaretPosition, m_CaretSelectPosition);
            m_Text = m_Text.Remove(start, Math.Abs(m_CaretPosition - m_CaretSelectPosition));
            m_CaretPosition = m_CaretSelectPosition = start;
            if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit)
                return;
            m_Text = m_Text.Insert(start, c.ToString());
            m_CaretPosition = m_CaretSelectPosition = start + 1;
            m_OnValueChanged.Invoke(m_Text);
        }

        // All the text selected and deleted (Ctrl+A, Delete).
        internal void DeleteAll()
        {
            if (!m_AllowInput || m_Text.Length == 0)
                return;
            m_Text = string.Empty;
            m_CaretPosition = m_CaretSelectPosition = 0;
            m_OnValueChanged.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
