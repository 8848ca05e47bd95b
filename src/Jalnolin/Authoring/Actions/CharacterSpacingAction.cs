/*
 * Undoable change of a text element's character spacing.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
	public class CharacterSpacingAction : ATextAction
	{
		private float oldValue;
		private float newValue;

		/// <summary>
		/// Built after the change: the caller passes the old spacing, and the new one is read from
		/// the text. For example, going from 0 to 2 stores 0 and 2.
		/// </summary>
		public CharacterSpacingAction(Element element, float oldValue) : base(element)
		{
			this.oldValue = oldValue;
			newValue = text.CharacterSpacing;
		}

		#region IUndoableAction implementation

		public override void Redo ()
		{
			text.CharacterSpacing = newValue;
		}

		public override void Undo ()
		{
			text.CharacterSpacing = oldValue;
		}

		#endregion
	}
}
