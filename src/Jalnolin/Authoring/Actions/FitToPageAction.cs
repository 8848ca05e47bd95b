/*
 * Undoable fit of an element to the page. It records position, size and rotation before and after,
 * and it locks the element when the fit is applied.
 */
using Framework = Jalnolin.Framework;
using Jalnolin.Authoring.Ui;
using UnityEngine;

namespace Jalnolin.Authoring.Actions
{
	public class FitToPageAction : AElementAction
	{
		private Vector2 oldPosition;
		private Vector2 newPosition;
		private float oldRotation;
		private float newRotation;
		private Vector2 oldSize;
		private Vector2 newSize;

		/// <summary>
		/// Built after the fit: the old geometry comes from the caller and the new geometry is read
		/// from the element.
		/// </summary>
		public FitToPageAction(Element element, Vector2 oldPosition, 
			Vector2 oldSize, float oldRotation) : base(element)
		{
			this.oldPosition = oldPosition;
			newPosition = element.Position;
			this.oldRotation = oldRotation;
			newRotation = element.Rotation;
			this.oldSize = oldSize;
			newSize = element.Size;
		}

		public override void Redo()
		{
			element.Position = newPosition;
			element.Size = newSize;
			element.Rotation = newRotation;
			// A fitted element is locked, and undoing the fit unlocks it, whatever its lock state
			// was before.
			element.Data.IsLocked = true;
		}

		public override void Undo()
		{
			element.Position = oldPosition;
			element.Size = oldSize;
			element.Rotation = oldRotation;
			element.Data.IsLocked = false;
		}
	}
}
