/*
 * Undoable change of a text element's face softness.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
	public class FaceSoftnessAction : ATextAction
	{
		private float oldValue;
		private float newValue;

		/// <summary>
		/// The caller passes the old softness after applying the change, and the current text value
		/// becomes the new one.
		/// </summary>
		public FaceSoftnessAction(Element element, float oldValue) : base(element)
		{
			this.oldValue = oldValue;
			newValue = text.FaceSoftness;
		}
		#region IUndoableAction implementation

		public override void Redo ()
		{
			text.FaceSoftness = newValue;
		}

		public override void Undo ()
		{
			text.FaceSoftness = oldValue;
		}
		
		#endregion
	}
}
