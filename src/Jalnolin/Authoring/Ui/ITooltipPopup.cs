namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Tooltib Popup with text.
    /// </summary>
    public interface ITooltipPopup
    {
        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        string Text { get; }
    }
}
