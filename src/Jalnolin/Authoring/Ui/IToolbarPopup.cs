namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Small popup dialog that will pop up when clicking buttons in toolbar.
    /// </summary>
    public interface IToolbarPopup
    {
        /// <summary>
        /// Gets a value indicating whether this instance is always on.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is always on; otherwise, <c>false</c>.
        /// </value>
        bool IsAlwaysOn { get; }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();
    }
}
