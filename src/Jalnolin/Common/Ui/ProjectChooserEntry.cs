/*
 * Non-generic subclass so Unity can attach the project entry as a component.
 */
namespace Jalnolin.Common.Ui {
	using Stories.Framework.Api;

	public class ProjectChooserEntry : GenericChooserEntry<Project> {
	}
}
