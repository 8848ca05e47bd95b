namespace Jalnolin
{
    /// <summary>
    /// Message ids posted as plain ints.
    /// </summary>
    public static class Channels
    {
        /// <summary>
        /// Undoable actions go to the channel ActionManager observes.
        /// </summary>
        public const int Undoable = (int)Events.ActionOccurred;
    }
}
