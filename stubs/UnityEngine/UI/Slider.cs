// Stand-in for Unity's UnityEngine.UI.Slider (left to right): value is kept between minValue and
// maxValue, and a change fires onValueChanged. A drag moves the value by the drag's share of the
// slider's width (sizeDelta.x).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                if (m_MinValue == value)
                    return;
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue == value)
                    return;
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }

        /// <summary>
        /// Unity's Slider sets the value from the pointer's place in the handle area. This stub
        /// instead adds the drag's delta as a share of sizeDelta.x, so a 50-pixel drag on a
        /// 200-wide 0–1 slider adds 0.25.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left)
                return;
            RectTransform rect = transform as RectTransform;
            if (rect != null && rect.sizeDelta.x > 0)
                Set(m_Value + eventData.delta.x / rect.sizeDelta.x * (m_MaxValue - m_MinValue));
        }
    }
}
