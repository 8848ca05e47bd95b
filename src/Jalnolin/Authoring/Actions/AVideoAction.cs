/*
 * Base for element actions that need the element's Video component.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
	public abstract class AVideoAction : AElementAction
	{
		protected Video video;
		
		public AVideoAction (Element element) : base(element) {
			video = element.Graphic.GetComponent<Video> ();
		}
	}
}
