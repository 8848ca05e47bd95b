using Jalnolin.Framework;
using Framework = Jalnolin.Framework.Elements;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Actions
{
	/// <summary>
	/// Redo adds the element to the page and posts CreateElement for listeners. Undo reverses both
	/// with DeleteElement.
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
			MessageKitLite<Page, Framework.Element>.Post ((int)Events.CreateElement, page, element);
		}

		public void Undo ()
		{
			page.Elements.Remove (element);
			MessageKitLite<Page, Framework.Element>.Post ((int)Events.DeleteElement, page, element);
		}

		#endregion
	}
}
