/*
 * Base for element actions that need the element's Image component.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
	public abstract class AImageAction : AElementAction
	{
		protected Image image;

		public AImageAction(Element element) : base(element)
		{
			image = element.Graphic.GetComponent<Image> ();
		}
	}
}
