/*
 * Base for element actions that need the element's Text component.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
	public abstract class ATextAction : AElementAction
	{
		protected Text text;

		public ATextAction(Element element) : base(element)
		{
			text = element.Graphic.GetComponent<Text> ();
		}
	}
}
