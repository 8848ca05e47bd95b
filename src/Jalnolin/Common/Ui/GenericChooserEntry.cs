/*
 * One selectable row of a chooser: it holds the item, shows its label, can load a cover thumbnail,
 * and highlights itself when selected by tinting its image, or its text when it has no image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui {
	[Serializable]
	[RequireComponent(typeof(Button))]
	public class GenericChooserEntry<T> : MonoBehaviour {
		[SerializeField] private Text text;
		[SerializeField] private Image m_Image;
		[SerializeField] private Image m_CoverImage;
		[SerializeField] private Color selectedColor;
		private Color originalColor;

		public T Data {
			get; set;
		}

		public string Display {
			set {
				text.text = value;
			}
		}

		public string DisplayImage {
			set {
				// The value must parse as an integer id, or int.Parse throws; the thumbnail
				// arrives later through UpdateCover.
				if (value != null && m_CoverImage != null) {
						RestManager.GetThumb(-1, int.Parse(value), UpdateCover, null);
				}
			}
		}

		private void UpdateCover(Texture texture)
		{
			m_CoverImage.sprite = texture.ToSprite();
		}

		public bool IsSelected {
			set {
				if(m_Image != null)
					m_Image.color = value ? selectedColor : originalColor;
				else
					text.color = value ? selectedColor : originalColor;
			}
		}

		public Action<GenericChooserEntry<T>> OnSelect {
			get; set;
		}

		public void Awake() {
			// originalColor must be read before IsSelected is set to false, because that setter
			// writes it back.
			originalColor = m_Image != null ? m_Image.color : text.color;
			GetComponent<Button>().onClick.AddListener(onClick);
			IsSelected = false;
		}

		private void onClick() {
			if (OnSelect != null) {
				OnSelect(this);
			}
		}

		public Text Text {
			get {
				return text;
			}
		}
	}
}
