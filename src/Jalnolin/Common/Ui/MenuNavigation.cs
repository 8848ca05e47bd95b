/*
 * Adds keyboard control to the login screen. Tab moves focus to the selectable below the current
 * one, and Return while the username or password field is focused submits the login.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
    public class MenuNavigation : MonoBehaviour
    {
        private EventSystem m_eventSystem;
        [SerializeField] private Selectable m_username;
        [SerializeField] private Selectable m_password;
        [SerializeField] private LoginScreen m_loginScreen;

        void Start()
        {
            m_eventSystem = EventSystem.current;
        }

        void Update()
        {
            // Both keys act only when the event system has a selection; at the last control Tab
            // does nothing, because no selectable lies below.
            if (Input.GetKeyDown(KeyCode.Tab) && m_eventSystem.currentSelectedGameObject != null)
            {
                Selectable next = m_eventSystem.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
                if (next != null)
                {

                    next.OnPointerDown(new PointerEventData(m_eventSystem));
                    m_eventSystem.SetSelectedGameObject(next.gameObject, new BaseEventData(m_eventSystem));
                }
            }
            if (Input.GetKeyDown(KeyCode.Return) && m_eventSystem.currentSelectedGameObject != null)
            {
                var current = m_eventSystem.currentSelectedGameObject.GetComponent<Selectable>();
                if (current == m_username || current == m_password)
                    m_loginScreen.okClicked();
            }
        }
    }
}
