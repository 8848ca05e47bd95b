using System.Collections.Generic;
using Prime31.MessageKitLite;
using Jalnolin.Framework;

namespace Jalnolin.Authoring.Actions {
    /// <summary>
    /// Undoable swap of two spreads in a shared list, with a BookPageReordered message so views can
    /// follow the change.
    /// </summary>
    public class RepositionSpreadAction : IUndoableAction {
        private List<Spread> spreadList;
        private int oldIndex;
        private int newIndex;
        
        /// <summary>
        /// The list is held by reference and both indices must be valid for it when Redo or Undo
        /// runs.
        /// </summary>
        public RepositionSpreadAction(List<Spread> spreadList, int oldIndex, int newIndex) {
            this.spreadList = spreadList;
            this.oldIndex = oldIndex;
            this.newIndex = newIndex;
        }
        
        public void Redo() {
            // A swap is its own inverse, so undo swaps the same pair.
            spreadList.Swap(oldIndex, newIndex);
            MessageKitLite.Post((int) Events.BookPageReordered);
        }

        public void Undo() {
            spreadList.Swap(newIndex, oldIndex);
            MessageKitLite.Post((int) Events.BookPageReordered);
        }
    }
}
