/*
 * Base for undoable actions that change one authoring element. Each new action hands its element
 * to the element pool.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
	public abstract class AElementAction : IUndoableAction
	{
		protected Element element;

		public AElementAction(Element element)
		{
			this.element = element;
			// This runs once per action built, so the same element can be cached many times.
			ElementPool.CacheElement (element);
		}
		#region IUndoableAction implementation

		public abstract void Redo ();

		public abstract void Undo ();

		#endregion
	}
}
