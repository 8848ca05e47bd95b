/*
 * Runs a dialog that lists the sounds from AudioLibrary and returns the id of the chosen one. Open
 * takes the library's Sounds dictionary, resets displayedHash to 0 and posts FetchSounds. Update
 * then compares the dictionary's content hash every frame and rebuilds the thumbnails whenever it
 * differs, so sounds that arrive after opening still appear. All thumbnails share this object's
 * AudioSource for previews. OK or a double-click reports the selected thumbnail's id, Remove asks
 * for confirmation first, and every exit goes through Hide, which clears the callbacks and the
 * preselected id.
 */
using Jalnolin.Common;
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKitLite;
using System.Collections.Generic;
using System;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Component that lets the user select sounds from the list of saved ones
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundSelector : MonoBehaviour, IPopupDialog, ICenteredDialog
    {
        public RectTransform DialogRectTransform
        {
            get
            {
                // The cast requires the dialog to sit on a UI object whose transform is a
                // RectTransform.
                return (RectTransform)transform;
            }
        }

        #region Fields

        [SerializeField]
        private GameObject thumbnailPrefab;
        [SerializeField]
        private Transform container;
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button removeButton;
        [SerializeField]
        private Button refreshButton;

        /// <summary>
        /// These are set per Open and cleared in Hide, so a later close cannot fire callbacks from
        /// an earlier opening.
        /// </summary>
        private Action<int> onOkClicked;
        private Action onCancelClicked;
        private Action onRemoveClicked;

        /// <summary>
        /// The last thumbnail clicked or preselected; okClicked needs it to produce an id.
        /// </summary>
        private SoundSelectorThumbnail selectedThumbnail;
        private List<SoundSelectorThumbnail> thumbList = new List<SoundSelectorThumbnail>();

        /// <summary>
        /// The dictionary obtained in Open. Update rehashes this same object every frame, so
        /// entries added to it later are picked up.
        /// </summary>
        private Dictionary<int, SoundData> soundDataList;
        /// <summary>
        /// The content hash of the list currently drawn; setting it to 0 makes the next Update
        /// rebuild the thumbnails.
        /// </summary>
        private int displayedHash;

        private AudioSource audioSource;

        /// <summary>
        /// Set only by the overload that takes an id. It decides whether the remove button shows
        /// and which thumbnail is selected during a rebuild.
        /// </summary>
        private int? selectedSoundId;
        #endregion

        #region Unity

        private void Awake()
        {
            audioSource = this.GetComponent<AudioSource>();
            okButton.onClick.AddListener(okClicked);
            cancelButton.onClick.AddListener(cancelClicked);
            closeButton.onClick.AddListener(cancelClicked);
            removeButton.onClick.AddListener(removeClicked);
            refreshButton.onClick.AddListener(refreshClicked);
            thumbnailPrefab.SetActive(false);
        }

        private void Update()
        {            
            if (displayedHash != soundDataList.GetContentHashCode())
            {
                displayedHash = recreateThumbs(soundDataList);
            }

            // Starts the source's clip once its data has loaded and it is not playing. Because
            // this check runs every frame, an assigned clip starts again after it ends.
            if (!audioSource.isPlaying
                && audioSource.clip != null
                && audioSource.clip.loadState == AudioDataLoadState.Loaded)
            {
                audioSource.Play();
            }
        }

        #endregion

        /// <summary>
        /// Opens the dialog
        /// </summary>
        /// <param name="onOkClicked">what to do when the user chooses a sound</param>
        /// <param name="onCancelClicked">what to do when the cancel button is clicked</param>
        public void Open(Action<int> onOkClicked, Action onCancelClicked = null)
        {
            this.soundDataList = AudioLibrary.Instance.Sounds;
            displayedHash = 0;
            this.onOkClicked = onOkClicked;
            this.onCancelClicked = onCancelClicked;
            this.gameObject.SetActive(true);
            // The remove button shows only when an id was set before this call; after Hide the id
            // is null, so a plain Open hides the button.
            this.removeButton.SetActive(selectedSoundId.HasValue);
            this.PostMessage(Events.FetchSounds);
        }

        /// <summary>
        /// Opens the dialog
        /// </summary>
        /// <param name="selectedSoundId">the currently selected sound</param>
        /// <param name="onRemoveClicked">what to do when the user removes the sound</param>
        /// <param name="onOkClicked">what to do when the user chooses a sound</param>
        /// <param name="onCancelClicked">what to do when the cancel button is clicked</param>
        public void Open(int? selectedSoundId, Action onRemoveClicked, Action<int> onOkClicked, Action onCancelClicked = null)
        {
            // These fields are set before calling the other Open, because that method reads
            // selectedSoundId to show or hide the remove button.
            this.onRemoveClicked = onRemoveClicked;
            this.selectedSoundId = selectedSoundId;
            Open(onOkClicked, onCancelClicked);
            
            // This marks the thumbnail in the list that is currently built, before the rebuild
            // that the reset hash causes; recreateThumbs selects it again from selectedSoundId.
            if (thumbList != null)
            {
                var selectedThumb = thumbList.Find(x => x.SoundData.Id == selectedSoundId && selectedSoundId.HasValue);

                if (selectedThumb != null)
                {
                    selectedThumb.IsSelected = true;
                }
            }
        }
        #region Private methods

        private int recreateThumbs(Dictionary<int, SoundData> soundDataList)
        {
            // Destroys every old thumbnail before spawning one per dictionary entry, so no entry
            // is shown twice.
            thumbList.ForEach(x => Destroy(x.gameObject));
            thumbList.Clear();

            foreach (var soundData in soundDataList)
            {
                // The template is switched on only around Spawn, so the clones start active while
                // the template itself stays hidden.
                thumbnailPrefab.SetActive(true);
                var thumb = thumbnailPrefab.Spawn<SoundSelectorThumbnail>(container, false);
                thumb.SoundData = soundData.Value;
                thumb.OnClick += onThumbSelected;
                thumb.OnDoubleClick += onThumbAccepted;
                thumb.AudioSource = audioSource;
                // A nullable id compared with an int key matches no key when it is null, so
                // nothing is preselected.
                if (selectedSoundId == soundData.Key)
                {
                    onThumbSelected(thumb);
                }
                
                thumbList.Add(thumb);
                thumbnailPrefab.SetActive(false);
            }

            // The returned hash becomes displayedHash, so Update skips rebuilding until the
            // content changes.
            return soundDataList.GetContentHashCode();
        }

        private void onThumbAccepted(SoundSelectorThumbnail thumbnail)
        {
            // A double-click selects the thumbnail and confirms it in one step.
            selectedThumbnail = thumbnail;
            okClicked();
        }

        private void onThumbSelected(SoundSelectorThumbnail thumbnail)
        {
            // Clears the previous highlight so only one thumbnail appears selected.
            if (selectedThumbnail != null)
            {
                selectedThumbnail.IsSelected = false;
            }
            selectedThumbnail = thumbnail;
            selectedThumbnail.IsSelected = true;
        }

        private void removeClicked()
        {
            // The removal and the dialog closing happen only on the Yes answer; No leaves the
            // dialog open.
            this.ShowYesNoDialog(
                "remove_sound_prompt".T(),
                () =>
                {
                    removeSound();
                    Debug.Log("Clicked yes on sound remove");
                },
                () =>
                {
                    Debug.Log("Clicked no on sound remove");
                });
        }

        private void removeSound()
        {
            if (onRemoveClicked != null)
            {
                onRemoveClicked();
            }
            Hide();
        }

        private void cancelClicked()
        {
            if (onCancelClicked != null)
            {
                onCancelClicked();
            }
            Hide();
        }

        private void refreshClicked()
        {
            AudioLibrary.Instance.RefreshAssets();
            // Resetting the hash forces the next Update to redraw from the refreshed library.
            displayedHash = 0;
        }
        private void okClicked()
        {
            // Without a selection the dialog stays open and shows a localized prompt.
            if (selectedThumbnail == null)
            {
                this.ShowErrorDialog("select_sound_prompt".T());
                return;
            }

            if (onOkClicked != null)
            {
                onOkClicked(selectedThumbnail.SoundData.Id);
            }
            Hide();
        }
        #endregion

        public void Hide()
        {
            this.onOkClicked = null;
            this.onCancelClicked = null;
            this.onRemoveClicked = null;
            // Clearing the id makes the next plain Open hide the remove button and preselect
            // nothing.
            this.selectedSoundId = null;

            this.gameObject.SetActive(false);
        }
    }
}
