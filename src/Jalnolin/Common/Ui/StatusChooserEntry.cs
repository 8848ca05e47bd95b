/*
 * Non-generic chooser entry for statuses, so Unity can use it as a component.
 */
using Stories.Framework.Api;

namespace Jalnolin.Common.Ui {
	public class StatusChooserEntry : GenericChooserEntry<StatusResponse> {
	}
}
