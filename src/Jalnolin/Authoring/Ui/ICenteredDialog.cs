/*
 * Gives callers a dialog's RectTransform through a single read-only property.
 */
using UnityEngine;

namespace Jalnolin.Authoring.Ui
{
	public interface ICenteredDialog
	{
		RectTransform DialogRectTransform{ get; }
	}
}
