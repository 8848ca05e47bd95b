/*
 * Generic pick-one dialog: Open builds one entry per item from a prefab, labelled by the caller's
 * display delegate, and the user selects one entry at a time. OK passes the selected item's data
 * to onEntryChosen, cancel calls onCancelClicked, and both hide the dialog. Reopening destroys the
 * previous entries first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui
{
    public class GenericChooserDialog<T> : MonoBehaviour, Authoring.Ui.IPopupDialog, Authoring.Ui.ICenteredDialog
    {
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Transform entryContainer;
        [SerializeField]
        private GameObject entryPrefab;

        public RectTransform DialogRectTransform
        {
            get
            {
                // Returns null instead of throwing when the transform is not a RectTransform.
                return transform as RectTransform;
            }
        }

        private List<GenericChooserEntry<T>> entries = 
            new List<GenericChooserEntry<T>>();
        private GenericChooserEntry<T> selectedEntry;
        private Func<T, string> displayDelegate;

        private Action<T> onEntryChosen;
        private Action onCancelClicked;

        public void Awake()
        {
            okButton.onClick.AddListener(okButtonClicked);
            cancelButton.onClick.AddListener(cancelButtonClicked);
        }

        public virtual void Open(List<T> list, Func<T, string> displayDelegate, Action<T> onEntryChosen, Action onCancelClicked = null)
        {
            clear();

            this.onEntryChosen = onEntryChosen;
            this.onCancelClicked = onCancelClicked;
            this.displayDelegate = displayDelegate;

            foreach (T data in list)
            {
                spawnEntry(data);
            }

            gameObject.SetActive(true);
        }

        /// <summary>
        /// The prefab is switched on only around the Spawn call and off again afterwards, so the
        /// template itself stays inactive. Each copy is registered for selection events.
        /// </summary>
        private void spawnEntry(T data)
        {
            entryPrefab.SetActive(true);

            GenericChooserEntry<T> entry =
                 entryPrefab.Spawn<GenericChooserEntry<T>>(entryContainer, false);
            entry.Data = data;
            entry.Display = displayDelegate(data);
            entry.OnSelect += entrySelected;

            entries.Add(entry);

            entryPrefab.SetActive(false);
        }

        /// <summary>
        /// Selecting the current entry again does nothing. Otherwise the old entry is deselected
        /// before the new one is marked, so at most one entry shows as selected.
        /// </summary>
        private void entrySelected(GenericChooserEntry<T> entry)
        {
            if (selectedEntry == entry)
            {
                return;
            }

            if (selectedEntry != null)
            {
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

        /// <summary>
        /// With nothing selected, OK does nothing and the dialog stays open, which is the only
        /// outcome for an empty list. Hide runs before the callback, so a callback that reopens the
        /// dialog leaves it visible.
        /// </summary>
        private void okButtonClicked()
        {
            if (selectedEntry != null)
            {
                Hide();

                if (onEntryChosen != null)
                {
                    onEntryChosen(selectedEntry.Data);
                }
            }
        }

        private void cancelButtonClicked()
        {
            Hide();

            if (onCancelClicked != null)
            {
                onCancelClicked();
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
