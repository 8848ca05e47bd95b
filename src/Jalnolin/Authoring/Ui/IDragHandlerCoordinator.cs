/*
 * Exposes, read-only, the index a drag coordinator reports as hovered.
 */
namespace Jalnolin.Authoring.Ui
{
	public interface IDragHandlerCoordinator
	{
		#region Public Members

		int HoveredIndex { get; }

		#endregion
	}
}
