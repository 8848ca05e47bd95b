/*
 * Edits a playlist of sound ids in a dialog with one row per sound, supporting adding, removing
 * and drag reordering. Open copies the given list into currentPlaylist, every edit changes that
 * copy, and OK hands it to the caller's callback. Rows are rebuilt only when the content hash of
 * the list to show differs from displayedHash, the hash of what the rows currently show. Reopening
 * with an unchanged list therefore keeps the existing rows.
 */
using System;

namespace Jalnolin.Authoring.Ui
{
    using Common;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using System.Linq;

    [RequireComponent(typeof(AudioSource))]
    public class PlaylistDialog : MonoBehaviour, IPopupDialog, IDragHandlerCoordinator, ICenteredDialog
    {
        [SerializeField]
        private GameObject thumbnailPrefab;

        [SerializeField]
        private Transform container;

        [SerializeField]
        private Button okButton;

        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Button addNewButton;
        
        [SerializeField]
        private SoundSelector soundSelector;

        public RectTransform DialogRectTransform => (RectTransform)this.transform;

        private Action<List<int>> onOkClicked;

        private Action onCancelClicked;

        private List<int> currentPlaylist;

        private int displayedHash;

        private List<PlaylistEntryButton> playlistEntries = new List<PlaylistEntryButton>();

        private AudioSource audioSource;

        /// <summary>
        /// Index of the row the pointer last entered, set through each row's drag handler.
        /// </summary>
        public int HoveredIndex { get; private set; }

        private void Awake()
        {
            this.audioSource = this.GetComponent<AudioSource>();
            this.okButton.onClick.AddListener(this.okClicked);
            this.cancelButton.onClick.AddListener(this.cancelClicked);
            this.addNewButton.onClick.AddListener(this.addNewClicked);
            this.thumbnailPrefab.SetActive(false);
        }

        public void Open(List<int> playlist, Action<List<int>> onOkClicked, Action onCancelClicked = null)
        {
            // The copy keeps add and remove from changing the caller's list before OK.
            this.currentPlaylist = new List<int>(playlist);

            if (this.displayedHash != playlist.GetContentHashCode())
            {
                this.displayedHash = recreateThumbs(playlist);
            }

            this.onOkClicked = onOkClicked;
            this.onCancelClicked = onCancelClicked;
            this.gameObject.SetActive(true);
        }

        private int recreateThumbs(List<int> playlist)
        {
            // Every existing row is destroyed and a new one spawned per id, in list order.
            this.playlistEntries.ForEach(x =>  Destroy(x.gameObject));
            this.playlistEntries.Clear();

            foreach (var soundId in playlist)
            {
                // The template stays inactive except around each Spawn call, so it is shown only
                // while a row is made from it.
                this.thumbnailPrefab.SetActive(true);
                var instance = this.thumbnailPrefab.Spawn<PlaylistEntryButton>(this.container, false);
                instance.AudioSource = this.audioSource;
                // The id is looked up in AudioLibrary.Instance.Sounds, so it must be present
                // there.
                instance.SoundData = AudioLibrary.Instance.Sounds[soundId];
                instance.OnRemoveClicked += this.removeEntry;
                // A dragged row lands on the hovered row's slot; the playlist then takes the rows' order.
                var dragHandler = instance.GetComponent<PlaylistEntryDragHandler>();
                dragHandler.Coordinator = this;
                dragHandler.OnPointerEntered += index => this.HoveredIndex = index;
                dragHandler.OnDragEnded += () =>
                {
                    // Reads the new order from the rows' places in the container and stores its
                    // hash as displayed, so a later Open with this reordered list does not
                    // rebuild.
                    this.currentPlaylist = this.container.GetComponentsInChildren<PlaylistEntryButton>().Select(x => x.SoundData.Id).ToList();
                    this.displayedHash = this.currentPlaylist.GetContentHashCode();
                };
                this.playlistEntries.Add(instance);
                this.thumbnailPrefab.SetActive(false);
            }

            return playlist.GetContentHashCode();
        }

        private void removeEntry(PlaylistEntryButton entry)
        {
            // List.Remove drops the first entry with this id, so when a sound appears twice the
            // earlier one goes. The rows are then rebuilt from the shortened list.
            this.currentPlaylist.Remove(entry.SoundData.Id);
            this.displayedHash = recreateThumbs(this.currentPlaylist);
        }

        private void addNewClicked()
        {
            this.soundSelector.Open(sound =>
            {
                this.currentPlaylist.Add(sound);
                // The chosen id is appended, so after the rebuild the new sound is the last row.
                this.displayedHash = recreateThumbs(this.currentPlaylist);

            }, null);
        }

        private void okClicked()
        {
            if (this.onOkClicked != null)
            {
                this.onOkClicked(this.currentPlaylist);
            }

            this.Hide();
        }

        private void cancelClicked()
        {
            if (this.onCancelClicked != null)
            {
                this.onCancelClicked();
            }

            this.Hide();
        }

        public void Hide()
        {
            // With the callbacks cleared, a press that comes before the next Open reports nothing
            // to any caller.
            this.onOkClicked = null;
            this.onCancelClicked = null;
            this.gameObject.SetActive(false);
        }
    }
}
