// Stand-in for Unity's UnityEngine.UI.Selectable (the base of Button, Toggle, InputField, Dropdown,
// Slider) and the ColorBlock struct it holds. Interactable state, selection on pointer down and
// FindSelectableOnDown by position; the colour transitions are kept as data, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Enabled selectables sit in a static list scanned by FindSelectableOnDown.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> selectables = new List<Selectable>();

        [SerializeField] private bool m_Interactable = true;
        /// <summary>
        /// Starts as an all-zero ColorBlock here, where Unity starts from
        /// ColorBlock.defaultColorBlock.
        /// </summary>
        [SerializeField] private ColorBlock m_Colors;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                    return;
                m_Interactable = value;
                EventSystem system = EventSystem.current;
                if (!value && system != null && system.currentSelectedGameObject == gameObject)
                    system.SetSelectedGameObject(null, null);
            }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        // Interactable, and no CanvasGroup above says otherwise.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            // Walks every ancestor, unlike Unity, which stops at a CanvasGroup with
            // ignoreParentGroups set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                    return false;
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            selectables.Add(this);
        }

        protected override void OnDisable()
        {
            selectables.Remove(this);
            base.OnDisable();
        }

        // Automatic navigation without a layout: the interactable selectable below this one whose
        // direction is closest to straight down, weighted by nearness, as Unity scores them.
        public Selectable FindSelectableOnDown()
        {
            // Compares pivot positions along world down, where Unity measures from rect edges
            // along the object's rotated down.
            Vector3 from = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable other in selectables)
            {
                if (other == this || !other.IsInteractable())
                    continue;
                Vector3 to = other.transform.position;
                float dx = to.x - from.x, dy = to.y - from.y, dz = to.z - from.z;
                float dot = -dy;
                if (dot <= 0)
                    continue;
                float score = dot / (dx * dx + dy * dy + dz * dz);
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        public Color pressedColor { get; set; }

        public Color disabledColor { get; set; }

        public float colorMultiplier { get; set; }

        public float fadeDuration { get; set; }
    }
}
