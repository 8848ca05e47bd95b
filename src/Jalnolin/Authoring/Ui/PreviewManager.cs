using Prime31.MessageKitLite;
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
            // Escape in the preview scene returns to the book authoring scene.
            inputManager.ObserveKey(KeyCode.Escape, escapeHit);
        }

        #endregion

        #region Private

        private void escapeHit(KeyCode key)
        {
            this.Post<string, System.Action<Jalnolin.Framework.Book>>(Events.ChangeScene, "book-auth", bookData =>
            {
                new Jalnolin.Player.PlayerBookDataManipulator().OnBeforeSerialization(ref bookData);
                new Jalnolin.Framework.AuthoringBookDataManipulator().OnAfterDeserialization(ref bookData);
            });
        }

        #endregion
    }
}
