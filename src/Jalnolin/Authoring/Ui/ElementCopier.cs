/*
 * Implements copy, cut and paste of the selected element over the message bus. Copy keeps the
 * result of the element data's Copy(). Cut does the same and then posts DeleteElement for the
 * selected element. Paste posts the kept data as CreateElement, which ElementCreator turns into a
 * real element, and then forgets it.
 */
using UnityEngine;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Ui
{
	public class ElementCopier : MonoBehaviour,
		IMessageReceiver<Ui.Element>, IMessageReceiver
	{
		private Ui.Element selectedElement;
		private Framework.Elements.Element copiedElement;

		private void Awake()
		{
			this.Observe(Events.CopyElement, Events.CutElement, Events.PasteElement);
			this.AddObserver<Ui.Element>(Events.ElementSelected);
		}

		private void OnDestroy()
		{
			this.StopObserving(Events.CopyElement, Events.CutElement, Events.PasteElement);
			this.RemoveObserver<Ui.Element>(Events.ElementSelected);
		}

		private void copyElement()
		{
			if(selectedElement == null) { return; }

			copiedElement = selectedElement.Data.Copy();
		}

		private void deleteElement()
		{
			if(selectedElement == null) { return; }

			this.Post(Events.DeleteElement, selectedElement.Data);
		}

		private void pasteElement()
		{
			if(copiedElement == null) { return; }
			
			this.Post(Events.CreateElement, copiedElement);
			// The kept data is cleared after posting, so each copy or cut can be pasted once. A
			// second paste does nothing until the next copy or cut.
			copiedElement = null;
		}

		#region IMessageReceiver implementation

		public void onMessageReceived(int messageType, Ui.Element payload)
		{
			switch((Events) messageType)
			{
				case Events.ElementSelected:
					selectedElement = payload;
					break;
			}
		}

		public void onMessageReceived(int messageType)
		{
			switch((Events) messageType)
			{
				case Events.CopyElement:
					copyElement();
					break;

				case Events.CutElement:
					// Copying first captures the data before the delete message is posted.
					copyElement();
					deleteElement();
					break;

				case Events.PasteElement:
					pasteElement();
					break;
			}
		}
		#endregion
	}
}
