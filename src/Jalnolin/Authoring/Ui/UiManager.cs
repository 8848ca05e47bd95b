using System;
using Prime31.MessageKitLite;
using UnityEngine;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Class representing the main ui manager.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class UiManager : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// List of top level menus.
        /// </summary>
        private TopMenu[] menus;

        /// <summary>
        /// Ui mecanim animator component.
        /// </summary>
        private Animator animator;
        
        /// <summary>
        /// Refererence to the currently open top level menu.
        /// </summary>
        private TopMenu openMenu;

        /// <summary>
        /// Hash of the "IsOpen" property of the transition between closed and opened
        /// states.
        /// </summary>
        private readonly int ANIMATOR_ISOPEN_HASH = Animator.StringToHash("IsOpen");
        #endregion

        #region Unity Methods
        /// <summary>
        /// Initializes the class.
        /// </summary>
        public void Awake()
        {
            // Closes every child menu and resets the animator, so no menu starts open whatever the
            // scene was saved with.
            animator = GetComponent<Animator>();
            menus = GetComponentsInChildren<TopMenu>();
            Array.ForEach(menus, menu => menu.IsOpen = false);
            animator.SetBool(ANIMATOR_ISOPEN_HASH, false);
        }

        private void Start()
        {
            // Centred dialogs are stretched to fill their parent by zeroing the offsets.
            Array.ForEach(GetComponentsInChildren<ICenteredDialog>(), x =>
            {
                x.DialogRectTransform.offsetMin = Vector2.zero;
                x.DialogRectTransform.offsetMax = Vector2.zero;
            });
            // Popups are hidden in Start rather than Awake, after the dialogs have had their own
            // Awake.
            Array.ForEach(GetComponentsInChildren<IPopupDialog>(), x =>
            {
                x.Hide();
            });
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Open menu command.
        /// </summary>
        /// <param name="menu">Menu to open.</param>
        public void OpenMenu(TopMenu menu)
        {
            // Opening the menu that is already open toggles it closed.
            if (openMenu == menu)
            {
                CloseMenu();
                return;
            }
            // Closes the previous menu first, so at most one menu is open.
            CloseMenu();
            menu.IsOpen = true;
            openMenu = menu;
            animator.SetBool(ANIMATOR_ISOPEN_HASH, true);
        }

        /// <summary>
        /// Close menu command.
        /// </summary>
        public void CloseMenu()
        {
            // Safe to call when nothing is open. The animator is still reset.
            if (openMenu != null)
            {
                openMenu.IsOpen = false;
            }
            openMenu = null;
            animator.SetBool(ANIMATOR_ISOPEN_HASH, false);
        }
        #endregion

    }
}
