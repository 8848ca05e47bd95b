namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Element interface with editor-only members for selection state and starting an edit.
    /// </summary>
    public interface IUiElement : Common.IElement
    {
        /// <summary>
        /// Sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        bool IsSelected { set; }

        /// <summary>
        /// Handles edit event.
        /// </summary>
        void OnEdit();
    }
}
