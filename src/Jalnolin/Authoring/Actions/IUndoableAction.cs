/*
 * Contract for actions that can reverse and then reapply their effect.
 */
namespace Jalnolin.Authoring.Actions
{
	public interface IUndoableAction
	{
		#region Public Methods And Operators

		void Undo();

		void Redo();

		#endregion
	}
}
