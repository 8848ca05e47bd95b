/*
 * One clickable entry in the image selector grid. Its write-only setters push the name, sprite and
 * selection state into serialized UI parts, and pointer clicks go to OnClick or OnDoubleClick by
 * click count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Jalnolin.Authoring.Ui
{
    public class ImageSelectorThumbnail : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private GameObject selectionIndicator;

        [SerializeField]
        private UnityEngine.UI.Image textureImage;

        [SerializeField]
        private UnityEngine.UI.Text textureName;

        public Action<ImageSelectorThumbnail> OnClick;
        public Action<ImageSelectorThumbnail> OnDoubleClick;

        public bool IsSelected
        {
            set { selectionIndicator.SetActive(value); }
        }

        public string ImageName
        {
            set { textureName.text = value; }
        }

        public int ImageId { get; set; }

        public Sprite Image
        {
            set { textureImage.sprite = value; }
        }

        public void Awake()
        {
            // Every thumbnail starts unhighlighted until the selector sets IsSelected after
            // spawning.
            IsSelected = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only click counts 1 and 2 are handled, so a third rapid click does nothing.
            if (eventData.clickCount == 1 && OnClick != null)
            {
                OnClick(this);
            }

            if( eventData.clickCount == 2 && OnDoubleClick != null)
            {
                OnDoubleClick(this);
            }
        }
    }
}
