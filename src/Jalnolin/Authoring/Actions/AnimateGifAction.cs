/*
 * Undoable switch of an image's GIF animation flag.
 */
using Jalnolin.Authoring.Ui;

namespace Jalnolin.Authoring.Actions
{
	public class AnimateGifAction : AImageAction
	{
		private bool newValue;

		/// <summary>
		/// Only the new flag is kept. Undo writes its opposite, so it assumes the flag held the
		/// other value before.
		/// </summary>
		public AnimateGifAction(Element element, bool newValue) : base(element)
		{
			image = element.Graphic.GetComponent<Image> ();
			this.newValue = newValue;
		}

		#region IUndoableAction implementation

		public override void Redo ()
		{
			image.IsGif = newValue;
		}

		public override void Undo ()
		{
			image.IsGif = !newValue;
		}
		#endregion
	}
}
