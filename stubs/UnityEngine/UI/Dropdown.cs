// Stand-in for Unity's UnityEngine.UI.Dropdown (with OptionData and DropdownEvent): the options and
// the chosen index; setting value to a new index fires onValueChanged. A click opens the list as
// Unity does: a child "Dropdown List" with one child per option, "Item <index>: <text>", holding
// a Toggle (on for the current value) and a Text; a click on an item chooses it and closes the
// list, a click on the dropdown again closes it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        private GameObject list;

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // Clamped to the options; no change and no callback while there are none.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                    return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        // The shown caption is options[value].text; no caption graphic is kept.
        public void RefreshShownValue()
        {
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
                m_Options.Add(new OptionData(option));
            RefreshShownValue();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (list != null)
                Hide();
            else
                Show();
        }

        private void Show()
        {
            if (!IsActive() || !IsInteractable())
                return;
            list = new GameObject("Dropdown List");
            list.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                GameObject item = new GameObject("Item " + i + ": " + m_Options[i].text);
                item.transform.SetParent(list.transform, false);
                item.AddComponent<Text>().text = m_Options[i].text;
                Toggle toggle = item.AddComponent<Toggle>();
                toggle.isOn = i == m_Value;
                int index = i;
                toggle.onValueChanged.AddListener(on => SelectItem(toggle, index));
            }
        }

        private void SelectItem(Toggle toggle, int index)
        {
            if (!toggle.isOn)
                toggle.isOn = true;
            value = index;
            Hide();
        }

        private void Hide()
        {
            if (list != null)
                Destroy(list);
            list = null;
        }
    }
}
