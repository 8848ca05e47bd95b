/*
 * One clickable entry in the video selector grid. It carries a video id, shows a name, an image
 * and a selection marker through write-only properties, and passes pointer clicks to the handlers
 * the grid assigned. Awake starts it unselected.
 */
using System;
using Jalnolin.Authoring;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class VideoSelectorThumbnail : MonoBehaviour, IPointerClickHandler
    {
        public Action<VideoSelectorThumbnail> OnClick;
        public Action<VideoSelectorThumbnail> OnDoubleClick;

        #region Inspector Variables
        [SerializeField] private GameObject selectionIndicator;

        [SerializeField] private UnityEngine.UI.Image videoThumb;

        [SerializeField] private UnityEngine.UI.Text videoName;
        #endregion

        #region Accessors
        public bool IsSelected { set { selectionIndicator.SetActive(value); } }
        public int Id { get; set; }
        public string VideoName { set { videoName.text = value; } }
        public Sprite Image { set { videoThumb.sprite = value; } }
        #endregion

        #region Unity Methods
        public void Awake()
        {
            IsSelected = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if(eventData.clickCount == 1 && OnClick != null)
            {
                OnClick(this);
            }

            // A double click arrives as two events, with clickCount 1 and then 2, so OnClick fires
            // before OnDoubleClick. Three or more rapid clicks raise neither.
            if(eventData.clickCount == 2 && OnDoubleClick != null)
            {
                OnDoubleClick(this);
            }
        }
        #endregion
    }
}
