/*
 * Lets the user attach, edit or remove an animation on the element that is currently selected in
 * the editor, driven entirely by message-bus events. ElementSelected messages keep the last
 * selected element. An insert request opens the animation panel for that element. Both the panel's
 * callbacks and EditElementAnimation messages write the result into that element's data. Observers
 * are added in Awake and removed in OnDestroy in matching pairs.
 */
using UnityEngine;
using Jalnolin.Framework;
using Animation = Jalnolin.Framework.Animation;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Ui
{
	public class AnimationAdder : MonoBehaviour,
		IMessageReceiver, IMessageReceiver<Element>, IMessageReceiver<Animation>
	{
		[SerializeField]
		private AnimationPanel animationPanel;

		private Element selectedElement;

		private void Awake()
		{
			this.AddObserver<Element>(Events.ElementSelected);
			this.AddObserver<Animation>(Events.EditElementAnimation);

			this.Observe(Events.InsertAnimationRequested);
		}

		private void OnDestroy()
		{
			this.RemoveObserver<Element>(Events.ElementSelected);
			this.RemoveObserver<Animation>(Events.EditElementAnimation);

			this.StopObserving(Events.InsertAnimationRequested);
		}

		private void openAnimationPanel()
		{
			// With no selection there is no element to write into, so an error dialog is shown
			// instead of the panel.
			if(selectedElement == null)
			{
				this.ShowErrorDialog("error_no_element_selected_animation".T());
				return;
			}

			// The first callback stores the edited animation. The second stores null, which
			// removes the element's animation.
			animationPanel.Show(selectedElement, updateAnimationData, () =>
			{
				updateAnimationData(null);
			});
		}

		/// <summary>
		/// Requires that an element has already been selected; this method itself does not check
		/// selectedElement for null.
		/// </summary>
		private void updateAnimationData(Animation animationData)
		{
			selectedElement.Data.Animation = animationData;
		}

		#region IMessageReceiver implementation

		public void onMessageReceived(int messageType)
		{
			switch((Events) messageType)
			{
				case Events.InsertAnimationRequested:
					openAnimationPanel();
					break;
			}
		}

		public void onMessageReceived(int messageType, Element payload)
		{
			switch((Events) messageType)
			{
				case Events.ElementSelected:
					selectedElement = payload;
					break;
			}
		}

		public void onMessageReceived(int messageType, Animation payload)
		{
			switch((Events) messageType)
			{
				case Events.EditElementAnimation:
					updateAnimationData(payload);
					break;
			}
		}
		#endregion
	}
}
