/*
 * Lists every .book file directly inside Application.persistentDataPath as a clickable entry and
 * returns the selected file's path through the OK delegate. A ShowLoadDialog message stores the
 * title, message and delegates, and then open rebuilds the list from disk. Each entry reports
 * clicks back through OnSelect, and at most one entry is highlighted at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31.MessageKitLite;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
    /// <summary>
    /// Class that implements LoadDialog functionality.
    /// Receives showLoadDialog event code message.
    /// The data for this dialog is a LoadDialog.Data struct which contains the
    /// title, the message, and delegates for the OK and Cancel buttons.
    /// This class display a list of files found in user's Application.persistentDataPath.
    /// </summary>
    public class LoadDialog : MenuBehaviour, IMessageReceiver<LoadDialog.Data>
    {
        /// <summary>
        /// Struct representing this class's payload.
        /// </summary>
        public struct Data
        {
            public string Title;
            public string Message;
            public Action OnCancelButton;
            public Action<string> OnOkButton;
        }

        [SerializeField]
        private Text title;
        
        [SerializeField]
        private Text message;
        
        [SerializeField]
        private Button okButton;
        
        [SerializeField]
        private Button cancelButton;
        
        [SerializeField]
        private Transform entryContainer;
        
        [SerializeField]
        private GameObject entryPrefab;

        /// <summary>
        /// Holds the entries spawned for the current listing, which are destroyed and cleared each
        /// time the dialog opens so reopening does not duplicate rows.
        /// </summary>
        private List<LoadDialogEntry> entries = new List<LoadDialogEntry>();

        private LoadDialogEntry selectedEntry;

        private Action<string> okButtonDelegate;
        private Action cancelButtonDelegate;

        public override void Awake()
        {
            base.Awake();
            this.AddObserver<Data>(Events.ShowLoadDialog);

            okButton.onClick.AddListener(okButtonClicked);
            cancelButton.onClick.AddListener(cancelButtonClicked);
            // The template itself stays hidden, and only the copies spawned from it are shown.
            entryPrefab.SetActive(false);
        }

        public void OnDestroy()
        {
            this.RemoveObserver<Data>(Events.ShowLoadDialog);
        }

        private void open()
        {
            clear();
            // EndsWith is case-sensitive, so a file named "Story.BOOK" is not listed, and
            // subfolders are not searched.
            var files = Directory.GetFiles(Application.persistentDataPath).ToList().FindAll(x => x.EndsWith(".book"));
            foreach (var file in files)
            {
                spawnEntry(file);
            }
            IsOpen = true;
        }

        private void spawnEntry(string path)
        {
            // The template is enabled only while a copy is spawned from it and is disabled again
            // afterwards.
            entryPrefab.SetActive(true);
            LoadDialogEntry entry = entryPrefab.Spawn<LoadDialogEntry>(entryContainer, false);
            entry.Path = path;
            entry.OnSelect += entrySelected;
            entries.Add(entry);
            entryPrefab.SetActive(false);
        }

        private void entrySelected(LoadDialogEntry entry)
        {
            // Clicking the entry that is already selected changes nothing.
            if (selectedEntry == entry)
            {
                return;
            }

            if (selectedEntry != null)
            {
                // Unhighlights the previous choice so only one entry shows the selected colour.
                selectedEntry.IsSelected = false;
            }
            selectedEntry = entry;
            selectedEntry.IsSelected = true;
        }

        private void clear()
        {
            entries.ForEach(x => Destroy(x.gameObject));
            entries.Clear();
        }

        private void okButtonClicked()
        {
            // With nothing selected, OK does nothing and the dialog stays open.
            if (selectedEntry != null)
            {
                // Closes the dialog before calling the delegate with the full file path.
                IsOpen = false;
                if (okButtonDelegate != null)
                {
                    okButtonDelegate(selectedEntry.Path);
                }
            }
        }

        private void cancelButtonClicked()
        {
            if (cancelButtonDelegate != null)
            {
                cancelButtonDelegate();
            }

            IsOpen = false;
        }
        
        public void onMessageReceived(int messageType, Data payload)
        {
            if (messageType == (int)Events.ShowLoadDialog)
            {
                title.text = payload.Title;
                message.text = payload.Message;
                // Delegates are replaced on every show, so each request's callbacks apply only to
                // that request.
                okButtonDelegate = payload.OnOkButton;
                cancelButtonDelegate = payload.OnCancelButton;
                open();
            }
        }
    }
}
