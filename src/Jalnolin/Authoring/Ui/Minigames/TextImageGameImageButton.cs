/*
 * Makes a button for one word's image. While ImageId is -1 it shows its child text, and otherwise
 * it shows the image. Clicking it opens the shared ImageSelector. The chosen id is stored, its
 * sprite is loaded and the owner is notified.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalnolin.Common;

namespace Jalnolin.Authoring.Ui.Minigames
{
	[RequireComponent(typeof(Button))]
	public class TextImageGameImageButton : MonoBehaviour
	{
		[SerializeField]
		private UnityEngine.UI.Image image;
		private UnityEngine.UI.Text text;

		private int imageId;

		public Action<TextImageGameImageButton> OnImageSelected;

		public int ImageId
		{
			get
			{
				return imageId;
			}
			set
			{
				imageId = value;
				// -1 means no image, and exactly one of the two child objects is active.
				text.gameObject.SetActive(value == -1);
				image.gameObject.SetActive(value != -1);
			}
		}

		public Sprite Image { set { image.sprite = value; } }
		public ImageSelector ImageSelector { private get; set; }

		public void Awake()
		{
			// The text is looked up here, so ImageId must not be set before Awake has run.
			text = GetComponentInChildren<UnityEngine.UI.Text>();

			image.preserveAspect = true;

			GetComponent<Button>().onClick.AddListener(onClick);
		}

		private void onClick()
		{
			// ImageSelector has to be assigned before the first click.
			ImageSelector.Open(imageSelected);
		}
		private void imageSelected(int selectedImageId)
		{
			ImageId = selectedImageId;
			image.sprite = ImageLibrary.Instance.GetAsset(selectedImageId);
			if (OnImageSelected != null)
				OnImageSelected(this);
		}
	}
}
