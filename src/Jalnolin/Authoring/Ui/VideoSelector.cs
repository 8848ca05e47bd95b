/*
 * A dialog that lists the video library's thumbnail dictionary and hands the chosen id to a
 * callback. Open takes the dictionary, stores the callbacks and shows the dialog. Update rebuilds
 * the grid whenever the dictionary's hash differs from the one recorded. A single click selects an
 * entry and a double click accepts it. OK needs a selection, and Hide drops both callbacks.
 */
using System;
using System.Collections.Generic;
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Represents a simple dialog that can be used to ask user to add a video.
    /// </summary>
    public class VideoSelector : MonoBehaviour, IPopupDialog, ICenteredDialog
    {
        #region Inspector Variables
        [SerializeField] private GameObject thumbnailPrefab;

        [SerializeField] private Transform container;

        [SerializeField] private Button okButton;

        [SerializeField] private Button cancelButton;

        [SerializeField] private Button refreshButton;

        [SerializeField] private Button closeButton;
        #endregion

        #region Private Fieds
        private Action<int> onOkClicked;
        private Action onCancelClicked;
        private VideoSelectorThumbnail selectedThumbnail;
        private Dictionary<int, Sprite> videoThumbList;
        /// <summary>
        /// Hash of the dictionary at the last rebuild; 0 makes Update rebuild.
        /// </summary>
        private int displayedHash = 0;
        /// <summary>
        /// Id picked by a single click; it outlives rebuilds, so the matching new entry is
        /// highlighted again.
        /// </summary>
        private int selectedVideo;
        private List<VideoSelectorThumbnail> thumbnailEntries = new List<VideoSelectorThumbnail>();
        #endregion
        
        #region Accessors
        public RectTransform DialogRectTransform { get { return (RectTransform)transform; } }
        #endregion

        #region Unity Methods
        /// <summary>
        /// Initializes the class.
        /// </summary>
        private void Awake()
        {
            okButton.onClick.AddListener(okClicked);
            cancelButton.onClick.AddListener(cancelClicked);
            refreshButton.onClick.AddListener(refreshClicked);
            
            if (closeButton != null)
            {
                closeButton.onClick.AddListener(cancelClicked);
            }
            thumbnailPrefab.SetActive(false);
        }

        private void Update()
        {
            // On a hash mismatch, every spawned entry is destroyed and the grid is rebuilt from
            // the current dictionary. This check runs only while the dialog is active.
            if(videoThumbList.GetContentHashCode() != displayedHash)
            {
                thumbnailEntries.ForEach(x => Destroy(x.gameObject));
                thumbnailEntries.Clear();
                displayedHash = recreateThumbs(videoThumbList, selectedVideo);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Opens the dialog.
        /// </summary>
        /// <param name="onOkClicked">Ok delegate.</param>
        /// <param name="onCancelClicked">Cancel delegate.</param>
        public void Open(Action<int> onOkClicked, Action onCancelClicked = null)
        {
            videoThumbList = VideoLibrary.Instance.Thumbnails;
            // Zero makes the next Update rebuild the grid even when the dictionary is unchanged
            // since an earlier opening.
            displayedHash = 0;
            this.onOkClicked = onOkClicked;
            this.onCancelClicked = onCancelClicked;
            gameObject.SetActive(true);

            this.PostMessage(Events.FetchVideos);
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Spawns one entry per dictionary pair, hooks up its click and double-click handlers and
        /// highlights the one whose key equals selectedVideo. It returns the dictionary's hash for
        /// Update to compare against.
        /// </summary>
        private int recreateThumbs(Dictionary<int, Sprite> spriteList, int selectedVideo = -1)
        {
            foreach (var pair in spriteList)
            {
                // The prefab is active only around each Spawn call; it is kept inactive otherwise,
                // starting from Awake.
                thumbnailPrefab.SetActive(true);
                var thumbnail = thumbnailPrefab.Spawn<VideoSelectorThumbnail>(container, false);
                thumbnail.Id = pair.Key;
                thumbnail.VideoName = pair.Value.name;
                thumbnail.Image = pair.Value;
                thumbnail.OnClick += onThumbSelected;
                thumbnail.OnDoubleClick += onThumbAccepted;
                thumbnail.IsSelected = thumbnail.Id == selectedVideo;
                // The highlighted copy replaces the destroyed one as the selection.
                if (thumbnail.Id == selectedVideo)
                {
                    selectedThumbnail = thumbnail;
                }

                thumbnailEntries.Add(thumbnail);
                thumbnailPrefab.SetActive(false);
            }   
            return spriteList.GetContentHashCode();
        }

        /// <summary>
        /// A double click makes the thumbnail the selection and runs the OK path straight away.
        /// </summary>
        private void onThumbAccepted(VideoSelectorThumbnail thumbnail)
        {
            selectedThumbnail = thumbnail;
            okClicked();
        }

        private void onThumbSelected(VideoSelectorThumbnail thumbnail)
        {
            // Clears the previous highlight so only one entry shows it.
            if(selectedThumbnail != null)
            {
                selectedThumbnail.IsSelected = false;
            }
            selectedThumbnail = thumbnail;
            selectedThumbnail.IsSelected = true;
            selectedVideo = thumbnail.Id;
        }

        private void refreshClicked()
        {
            VideoLibrary.Instance.RefreshAssets();
            // Forces a rebuild on the next Update even if the refreshed dictionary hashes the
            // same.
            displayedHash = 0;
        }

        private void cancelClicked()
        {
            // The callback runs before Hide because Hide clears it.
            if (onCancelClicked != null)
            {
                onCancelClicked();
            }
            Hide();
        }

        private void okClicked()
        {
            // With nothing selected, the dialog shows an error and stays open.
            if (selectedThumbnail == null)
            {
                this.ShowErrorDialog("select_video_prompt".T());
                return;
            }
            if (onOkClicked != null)
            {
                onOkClicked(selectedThumbnail.Id);
            }
            Hide();
        }

        public void Hide()
        {
            // Clearing the callbacks stops a later click from reaching the caller of an earlier
            // Open.
            onOkClicked = null;
            onCancelClicked = null;
            gameObject.SetActive(false);
        }
        #endregion
    }
}
