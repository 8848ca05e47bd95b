using Jalnolin.Framework;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Actions
{
	using Framework = Jalnolin.Framework.Elements;
	/// <summary>
	/// Redo adds the element to the page and posts ElementCreated for listeners. Undo reverses both
	/// with ElementDeleted.
	/// </summary>
	public class CreateElementAction : IUndoableAction
	{
		private Page page;
		private Framework.Element element;

		public CreateElementAction(Page page, Framework.Element element)
		{
			this.page = page;
			this.element = element;
		}

		#region IUndoableAction implementation

		public void Redo ()
		{
			page.Elements.Add (element);
			MessageKitLite<Page, Framework.Element>.Post ((int)Events.ElementCreated, page, element);
		}

		public void Undo ()
		{
			page.Elements.Remove (element);
			MessageKitLite<Page, Framework.Element>.Post ((int)Events.ElementDeleted, page, element);
		}

		#endregion
	}
}
