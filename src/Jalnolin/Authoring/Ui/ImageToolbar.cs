/*
 * Image-specific section of the element toolbar. On selection it copies mirroring, aspect and GIF
 * flags from the element's Image component into four toggles, and it disables every control for a
 * dummy element. Each toggle change posts an action object for the element and also sets the value
 * on the image directly. The fit buttons post FitElementToPage with the left or right page type.
 * The toolbar hides itself for a null element, an element with no Image, or any ElementDeleted
 * message.
 */
using Jalnolin.Framework.Elements;
using UnityEngine;
using UnityEngine.UI;
using Framework = Jalnolin.Framework;
using Actions = Jalnolin.Authoring.Actions;
using Prime31.MessageKitLite;
using Jalnolin.Framework;

namespace Jalnolin.Authoring.Ui
{
    public class ImageToolbar : ElementToolbar, IMessageReceiver<Framework.Page, Framework.Elements.Element>
	{
        [Header("Image Options")]
        [SerializeField]
        private Toggle mirrorVerticallyToggle;

        [SerializeField]
        private Toggle mirrorHorizontallyToggle;

        [SerializeField]
        private Button fitToLeftButton;

        [SerializeField]
        private Button fitToRightButton;

        [SerializeField]
        private Toggle preserveAspectToggle;

        [SerializeField]
        private Toggle animateGifToggle;

			
        /// <summary>
        /// UpdateValues sets this before it attaches the toggle handlers that write to it.
        /// </summary>
        private Image selectedImage;

        protected override void Awake()
        {
            base.Awake();
            fitToLeftButton.onClick.AddListener(fitToLeftClicked);
            fitToRightButton.onClick.AddListener(fitToRightClicked);
			
			// Registers for ElementDeleted, which hides the toolbar; OnDestroy unregisters it.
			this.AddObserver(Events.ElementDeleted);
		}

		void OnDestroy()
		{
			this.RemoveObserver(Events.ElementDeleted);
		}
		
		public override void UpdateValues(Element element, bool isDummy = false)
        {
            // The base call runs even for a null element, before this method hides the toolbar.
            base.UpdateValues(element, isDummy);

            if (null == element)
            {
                gameObject.SetActive(false);
                return;
            }

			// Elements whose graphic has no Image component also hide the toolbar.
			selectedImage = element.Graphic.GetComponent<Image>();
			
			if (null == selectedImage)
			{
				gameObject.SetActive(false);
				return;
			}
			
			// Setting isOn fires onValueChanged, so handlers are detached while values are loaded;
			// otherwise they would post actions for unchanged values. Reattaching afterwards keeps
			// each handler registered once across repeated calls.
			removeListeners();

			mirrorHorizontallyToggle.isOn = selectedImage.IsMirroredHorizontaly;
			mirrorVerticallyToggle.isOn = selectedImage.IsMirroredVertically;
            preserveAspectToggle.isOn = selectedImage.PreserveAspect;
            animateGifToggle.isOn = selectedImage.IsGif;

            addListeners();

            // A dummy element shows its values with every image control disabled.
            mirrorHorizontallyToggle.interactable = !isDummy;
            mirrorVerticallyToggle.interactable = !isDummy;
            preserveAspectToggle.interactable = !isDummy;
            animateGifToggle.interactable = !isDummy;
            fitToLeftButton.interactable = !isDummy;
            fitToRightButton.interactable = !isDummy;

            gameObject.SetActive(true);
        }

        private void addListeners()
        {
            preserveAspectToggle.onValueChanged.AddListener(preserveAspectChanged);
			mirrorHorizontallyToggle.onValueChanged.AddListener(horizontalMirroringChanged);
			mirrorVerticallyToggle.onValueChanged.AddListener(verticalMirroringChanged);
            animateGifToggle.onValueChanged.AddListener(animateGifChanged);
        }

        private void removeListeners()
        {
            preserveAspectToggle.onValueChanged.RemoveListener(preserveAspectChanged);
			mirrorHorizontallyToggle.onValueChanged.RemoveListener(horizontalMirroringChanged);
			mirrorVerticallyToggle.onValueChanged.RemoveListener(verticalMirroringChanged);
            animateGifToggle.onValueChanged.RemoveListener(animateGifChanged);
        }

        private void fitToRightClicked()
        {
            // Fit requests carry only the page side, not the element.
            this.Post(Events.FitElementToPage, Framework.Page.Types.Right);
        }

        private void fitToLeftClicked()
        {
            this.Post(Events.FitElementToPage, Framework.Page.Types.Left);
        }

        /// <summary>
        /// Each toggle handler follows one pattern: post an action for the element with the new
        /// value, then apply the value to the selected image.
        /// </summary>
        private void preserveAspectChanged(bool value)
        {
            this.PostAction(new Actions.PreserveAspectAction(element, value));
			selectedImage.PreserveAspect = value;
        }
		
		private void horizontalMirroringChanged(bool value)
        {
			this.PostAction(new Actions.HorizontalMirrorAction(element, value));
			selectedImage.IsMirroredHorizontaly = value;
        }
		
		private void verticalMirroringChanged(bool value)
        {
			this.PostAction(new Actions.VerticalMirrorAction(element, value));
			selectedImage.IsMirroredVertically = value;
        }

        private void animateGifChanged(bool value)
        {
			this.PostAction(new Actions.AnimateGifAction(element, value));
			selectedImage.IsGif = value;
        }

		public void onMessageReceived(int messageType, Framework.Page page, Framework.Elements.Element element)
		{
			// Any ElementDeleted message hides the toolbar, whichever element was deleted; other
			// message types are ignored.
			switch ((Events)messageType)
			{
				case Events.ElementDeleted:
					gameObject.SetActive(false);
					break;
			}
		}
	}
}
