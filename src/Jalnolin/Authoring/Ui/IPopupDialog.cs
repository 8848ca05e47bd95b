namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Small popup dialog that will pop up when clicking buttons in toolbar.
    /// </summary>
    public interface IPopupDialog
    {
        /// <summary>
        /// Hides this instance.
        /// </summary>
        void Hide();
    }
}
