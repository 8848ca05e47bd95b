/*
 * Undoable removal of an element from a page.
 */
using Jalnolin.Framework;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Actions
{
	using Framework = Jalnolin.Framework.Elements;
	/// <summary>
	/// Mirror of CreateElementAction: Redo removes and posts ElementDeleted, Undo re-adds and posts
	/// ElementCreated.
	/// </summary>
	public class DeleteElementAction : IUndoableAction
	{
		/// <summary>
		/// The action holds the page and element references for as long as it stays in history, so
		/// Undo puts back the same element instance.
		/// </summary>
		private Page page;
		private Framework.Element element;
		
		public DeleteElementAction(Page page, Framework.Element element)
		{
			this.page = page;
			this.element = element;
		}

		#region IUndoableAction implementation

		public void Redo()
		{
			page.Elements.Remove (element);
			MessageKitLite<Page, Framework.Element>.Post ((int)Events.ElementDeleted, page, element);
		}

		public void Undo()
		{
			page.Elements.Add (element);
			MessageKitLite<Page, Framework.Element>.Post ((int)Events.ElementCreated, page, element);
		}

		#endregion
	}
}
