namespace Jalnolin.Common
{
    /// <summary>
    /// Application mode.
    /// </summary>
    public enum ApplicationMode
    {
        /// <summary>
        /// Distinguishes the book editor from the reader that plays books.
        /// </summary>
        Authoring,
        Player
    }
}
