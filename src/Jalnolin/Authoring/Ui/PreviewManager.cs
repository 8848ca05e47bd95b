using Prime31.MessageKitLite;
using Jalnolin.Common;
using Jalnolin.Framework.Input;
using UnityEngine;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Manager of the preview scene
    /// </summary>
    public class PreviewManager : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private InputManager inputManager;

        #endregion

        #region Unity

        public void Awake()
        {
            // Escape in the preview scene returns to the book authoring scene; the Player mode's
            // reader, the same scene, has no editor to return to.
            inputManager.ObserveKey(KeyCode.Escape, escapeHit);
        }

        #endregion

        #region Private

        private void escapeHit(KeyCode key)
        {
            if (Config.ApplicationMode != ApplicationMode.Authoring) return;
            this.Post<string, System.Action<Jalnolin.Framework.Book>>(Events.ChangeScene, "book-auth", bookData =>
            {
                new Jalnolin.Player.PlayerBookDataManipulator().OnBeforeSerialization(ref bookData);
                new Jalnolin.Framework.AuthoringBookDataManipulator().OnAfterDeserialization(ref bookData);
            });
        }

        #endregion
    }
}
