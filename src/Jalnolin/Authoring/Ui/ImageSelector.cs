/*
 * Modal picker that shows a thumbnail for every entry in the image and GIF libraries and reports
 * the user's choice through callbacks. Open runs a plain mode that hands back one image id.
 * OpenWithTint runs a background mode that also shows tint and override controls and hands back a
 * BackgroundSettings value or null. Both modes take the libraries' thumbnail dictionaries and zero
 * the displayed hashes. Update rebuilds the grid whenever a dictionary's content hash differs from
 * the one last drawn. Thumbnail clicks move a single selection, OK and Cancel invoke the stored
 * callbacks, and Hide clears them.
 */
using System;
using System.Collections.Generic;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class ImageSelector : MonoBehaviour, IPopupDialog, ICenteredDialog
    {
        /// <summary>
        /// Every thumbnail spawned from both dictionaries, kept so Update can destroy them all
        /// before rebuilding.
        /// </summary>
        private List<ImageSelectorThumbnail> thumbList = new List<ImageSelectorThumbnail>();

        [SerializeField]
        private GameObject thumbnailPrefab;

        [SerializeField]
        private Transform container;

        [SerializeField]
        private Button okButton;

        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Button refreshButton;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private GameObject backgroundOptions;

        [SerializeField]
        private Button noImageButton;

        [SerializeField]
        private ColorChooserButton tintButton;

        [SerializeField]
        private ColorPickerWindow colorPicker;

		[SerializeField]
		private Toggle overrideDefaultsToggle;

        /// <summary>
        /// Open sets these plain-mode callbacks and OpenWithTint sets the background pair below.
        /// okClicked and cancelClicked choose the mode by whether a background callback is
        /// non-null.
        /// </summary>
        private Action<int> onOkClicked;
        private Action onCancelClicked;
        private Action<BackgroundSettings?> onBackgroundOkClicked;
        private Action onBackgroundCancelClicked;

        private ImageSelectorThumbnail selectedThumbnail;

        /// <summary>
        /// Thumbnail dictionaries taken from the image and GIF libraries on each open, keyed by
        /// image id.
        /// </summary>
        private Dictionary<int, Sprite> imageList;
        private Dictionary<int, Sprite> gifList; 

        /// <summary>
        /// Content hashes of the dictionaries as last drawn. Setting them to zero makes Update
        /// rebuild, unless a dictionary's own hash is also zero.
        /// </summary>
        private int imageDisplayedHash;
        private int gifDisplayedHash; 

        /// <summary>
        /// Id of the chosen image, where -1 means no image. Background mode returns this value
        /// rather than a thumbnail's id.
        /// </summary>
        private int selectedImageId;
        /// <summary>
        /// Tint last reported by the tint button; returned with the image id in background mode.
        /// </summary>
        private Color selectedColor;


        public RectTransform DialogRectTransform
        {
            get { return (RectTransform) transform; }
        }

        private void Awake()
        {
            okButton.onClick.AddListener(okClicked);
            cancelButton.onClick.AddListener(cancelClicked);
            refreshButton.onClick.AddListener(refreshClicked);

            // The close button is optional in the prefab and acts like Cancel when present.
            if (closeButton != null)
            {
                closeButton.onClick.AddListener(cancelClicked);
            }

            // The tint button opens this dialog's colour picker. All three of its events store the
            // colour, so the last value seen is kept whether the user changes, confirms or just
            // closes the picker.
            tintButton.PickerWindow = colorPicker;
            tintButton.OnColorChanged += changeColor;
            tintButton.OnOkClicked += changeColor;
            tintButton.OnPickerClosed += changeColor;

            noImageButton.onClick.AddListener(noImageClicked);

            overrideDefaultsToggle.onValueChanged.AddListener(overrideDefaultsChanged);

            // The template thumbnail stays hidden; recreateThumbs switches it on only around each
            // spawn.
            thumbnailPrefab.SetActive(false);
        }

        private void Update()
        {
            // Polling the content hashes every frame picks up library changes without an event. A
            // difference in either dictionary rebuilds both sets of thumbnails from scratch.
            if (imageList.GetContentHashCode() != imageDisplayedHash || gifList.GetContentHashCode()!= gifDisplayedHash)
            {
                thumbList.ForEach(x => { Destroy(x.gameObject); });
                thumbList.Clear();
                // Images are spawned before GIFs, so GIFs follow all images in the container. Both
                // passes mark the entry whose key equals selectedImageId.
                imageDisplayedHash = recreateThumbs(imageList, selectedImageId);
                gifDisplayedHash = recreateThumbs(gifList, selectedImageId);
            }
        }

        public void Open(Action<int> onOkClicked, Action onCancelClicked = null)
        {
            // Plain mode starts with no selection and hides the override toggle and the background
            // options.
            selectedImageId = -1;
            overrideDefaultsToggle.SetActive(false);
            backgroundOptions.SetActive(false);

            imageList = Common.ImageLibrary.Instance.Thumbnails;
			gifList = Common.GifLibrary.Instance.Thumbnails;

            // Zeroing the hashes makes the next Update draw the newly assigned dictionaries.
            imageDisplayedHash = 0;
			gifDisplayedHash = 0;

            this.onOkClicked = onOkClicked;
            this.onCancelClicked = onCancelClicked;

            gameObject.SetActive(true);

            // Posts a fetch request; the dialog itself reacts only through Update's hash
            // comparison.
            this.PostMessage(Events.FetchImages);
        }

        public void OpenWithTint(int selectedImageId, Color? selectedColor, Action<BackgroundSettings?> onOkClicked, Action onCancelClicked = null)
        {
			// With the toggle hidden but on, okClicked returns a BackgroundSettings value. Setting
			// isOn to true fires overrideDefaultsChanged, which acts only on false.
			overrideDefaultsToggle.SetActive(false);
			overrideDefaultsToggle.isOn = true;
            backgroundOptions.SetActive(true);

            imageList = Common.ImageLibrary.Instance.Thumbnails;
			gifList = Common.GifLibrary.Instance.Thumbnails;

            imageDisplayedHash = 0;
			gifDisplayedHash = 0;

            onBackgroundOkClicked = onOkClicked;
            onBackgroundCancelClicked = onCancelClicked;


            this.selectedImageId = selectedImageId;

            if (selectedThumbnail != null)
            {
                selectedThumbnail.IsSelected = true;
            }

            // A missing tint becomes white, both in the value returned on OK and in the button's
            // displayed colour.
            this.selectedColor = selectedColor ?? Color.white;
            tintButton.CurrentColor = selectedColor ?? Color.white;

            gameObject.SetActive(true);

            this.PostMessage(Events.FetchImages);
        }

        public void OpenWithTint(BackgroundSettings? settings, Action<BackgroundSettings?> onOkClicked, Action onCancelClicked = null)
        {
            // A null settings value falls back to a newly constructed BackgroundSettings, whose
            // ImageId and Tint are passed on.
            var backgroundSettings = settings ?? new BackgroundSettings();
            OpenWithTint(backgroundSettings.ImageId, backgroundSettings.Tint, onOkClicked, onCancelClicked);
			// This runs after the delegated call, which hid the toggle, so this overload leaves
			// the toggle visible and on.
			overrideDefaultsToggle.SetActive(true);
			overrideDefaultsToggle.isOn = true;
		}

        private void changeColor(Color color)
        {
            selectedColor = color;
        }

        /// <summary>
        /// Spawns one thumbnail per dictionary entry into the container, wires its click handlers
        /// and appends it to thumbList. It returns the dictionary's content hash for Update to
        /// store. The parameter shadows the imageList field, so the same method serves the GIF
        /// dictionary.
        /// </summary>
        private int recreateThumbs(Dictionary<int, Sprite> imageList, int? selectedImageId = null)
        {
            foreach (KeyValuePair<int, Sprite> kvp in imageList)
            {
                // The template is active only for the spawn call and is switched off again at the
                // end of each iteration.
                thumbnailPrefab.SetActive(true);

                var thumbnail = thumbnailPrefab.Spawn<ImageSelectorThumbnail>(container);

                thumbnail.ImageId = kvp.Key;
                // The caption shown under a thumbnail is the sprite's object name.
                thumbnail.ImageName = kvp.Value.name;
                thumbnail.Image = kvp.Value;

                thumbnail.OnClick += onThumbSelected;
                thumbnail.OnDoubleClick += onThumbAccepted;

                thumbnail.IsSelected = selectedImageId.HasValue && selectedImageId.Value == kvp.Key;
                // The highlighted copy replaces the destroyed one as the selection.
                if (selectedImageId.HasValue && selectedImageId.Value == kvp.Key)
                {
                    selectedThumbnail = thumbnail;
                }

                thumbList.Add(thumbnail);

                thumbnailPrefab.SetActive(false);
            }

            // Returning the hash of what was just drawn keeps Update idle until the dictionary
            // changes again.
            return imageList.GetContentHashCode();
        }

        private void overrideDefaultsChanged(bool isOn)
        {
            // Turning override off clears the image selection and shows a white tint; okClicked
            // then returns null.
            if(!isOn)
            {
                noImageClicked();

                tintButton.CurrentColor = Color.white;
            }
        }

        /// <summary>
        /// A double-click picks the thumbnail and confirms at once. Plain mode reads this
        /// thumbnail's ImageId, while background mode reads selectedImageId, which this method
        /// leaves unchanged.
        /// </summary>
        private void onThumbAccepted(ImageSelectorThumbnail thumbnail)
        {
            selectedThumbnail = thumbnail;
            okClicked();
        }

        private void onThumbSelected(ImageSelectorThumbnail thumbnail)
        {
            // Only one thumbnail stays highlighted: the previous one is cleared before the new one
            // is marked and its id recorded.
            if (selectedThumbnail != null)
            {
                selectedThumbnail.IsSelected = false;
            }

            selectedThumbnail = thumbnail;
            selectedThumbnail.IsSelected = true;
            selectedImageId = thumbnail.ImageId;
        }

        private void refreshClicked()
        {
            // Both libraries reload, and the zeroed hashes make Update redraw from their
            // dictionaries.
            Common.ImageLibrary.Instance.RefreshAssets();
            Common.GifLibrary.Instance.RefreshAssets();

            imageDisplayedHash = 0;
			gifDisplayedHash = 0;
        }

        private void noImageClicked()
        {
            if (selectedThumbnail != null)
            {
                selectedThumbnail.IsSelected = false;
            }

            // -1 is the no-image id, so background mode then returns ImageId -1.
            selectedImageId = -1;
            selectedThumbnail = null;
        }

        private void cancelClicked()
        {
            // Background callbacks take precedence. The dialog hides whether or not any cancel
            // callback exists.
            if (null != onBackgroundCancelClicked)
            {
                onBackgroundCancelClicked();
            }
            else if (null != onCancelClicked)
            {
                onCancelClicked();
            }

            Hide();
        }

        private void okClicked()
        {
            if (null != onBackgroundOkClicked)
            {
                // With override off the caller gets null. Otherwise it gets the selected id,
                // possibly -1, and the stored tint.
                if (!overrideDefaultsToggle.isOn)
                {
                    onBackgroundOkClicked(null);
                }
                else
                {
                    onBackgroundOkClicked(new BackgroundSettings
                    {
                        ImageId = selectedImageId,
                        Tint = selectedColor
                    });
                }
            }
            else
            {
                // Plain mode needs a thumbnail. Without one it shows a localized prompt and
                // returns, leaving the dialog open.
                if (selectedThumbnail == null)
                {
                    ErrorDialogExtensions.ShowErrorDialog(this, "select_image_prompt".T());
                    return;
                }

                if (null != onOkClicked)
                {
                    onOkClicked(selectedThumbnail.ImageId);
                }
            }

            Hide();
        }

        /// <summary>
        /// Clears every callback so the next opening starts in the mode it sets. It then
        /// deactivates the dialog, which also stops Update.
        /// </summary>
        public void Hide()
        {
            onOkClicked = null;
            onCancelClicked = null;

            onBackgroundOkClicked = null;
            onBackgroundCancelClicked = null;

            gameObject.SetActive(false);
        }
    }
}
