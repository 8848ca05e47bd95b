/*
 * Base for menus that can ask the assigned UiManager to close the open menu. Without a UiManager,
 * closeToggle does nothing.
 */
using UnityEngine;

namespace Jalnolin.Authoring.Ui
{
    public class ButtonMenuManager : MonoBehaviour
    {
        [SerializeField] UiManager uiManager;
        
        protected void closeToggle()
        {
            if (uiManager != null)
            {
                uiManager.CloseMenu(); 
            }
        }
    }
}
