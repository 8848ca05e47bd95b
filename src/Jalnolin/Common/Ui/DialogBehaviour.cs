namespace Jalnolin.Common.Ui
{
    /// <summary>
    /// Base class for a Dialog.
    /// A dialog is a type of MenuBehaviour that hooks a Message with an event code and can
    /// send another message to that event code to show the dialog.
    /// Data passed to the event code is contained in a struct unique to each class.
    /// A dialog can then add a delegate method to be executed based on the data.
    /// </summary>
    public abstract class DialogBehaviour : MenuBehaviour
    {
        /// <summary>
        /// The event code the dialog hooks to.
        /// </summary>
        protected abstract Events HookedEvent { get; }
    }
}
