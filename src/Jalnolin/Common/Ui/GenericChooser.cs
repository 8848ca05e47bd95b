/*
 * Shows items of any type as selectable entries cloned from a prefab, lets the user pick one, and
 * passes it to the callback given to Open, or reports cancellation. Each Open destroys the
 * previous entries before spawning new ones. Selection is single, and OK does nothing until an
 * entry is picked. The second overload also loads cover images and shows or hides a text filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui {
	public class GenericChooser<T> : MenuBehaviour {
		// UI
		[SerializeField] private Button okButton;
		[SerializeField] private Button cancelButton;
		[SerializeField] private Transform entryContainer;
		[SerializeField] private GameObject entryPrefab;

		// Filtering
		[SerializeField] private InputField entryFilter;

		private List<GenericChooserEntry<T>> entries = new List<GenericChooserEntry<T>>();
		private GenericChooserEntry<T> selectedEntry;

		private Func<T, string> displayDelegate;
		private Func<T, string> displayImageDelegate;
		private Action<T> onEntryChosen;
		private Action onCancelClicked;

		public override void Awake () {
			base.Awake ();
			entryPrefab.SetActive (false);
			okButton.onClick.AddListener (okButtonClicked);
			cancelButton.onClick.AddListener (cancelButtonClicked);
		}
		
		/// <summary>
		/// This overload leaves displayImageDelegate as it was, so one set by an earlier call of
		/// the other overload still applies to these entries.
		/// </summary>
		public virtual void Open(List<T> list, Func<T, string> displayDelegate, Action<T> onEntryChosen, Action onCancelClicked = null) {
			clear();
			this.onEntryChosen = onEntryChosen;
			this.onCancelClicked = onCancelClicked;
			this.displayDelegate = displayDelegate;
			foreach(T entryData in list) {
				spawnEntry(entryData);
			}
			IsOpen = true;
		}

		public virtual void Open(List<T> list, Func<T, string> displayDelegate, Func<T, string> displayImageDelegate, bool entryFilterActivity, Action<T> onEntryChosen, Action onCancelClicked = null) {
			clear();
			this.onEntryChosen = onEntryChosen;
			this.onCancelClicked = onCancelClicked;
			this.displayDelegate = displayDelegate;
			this.displayImageDelegate = displayImageDelegate;
			foreach(T entryData in list) {
				spawnEntry(entryData);
			}
			IsOpen = true;
			if (entryFilter != null) {
				entryFilter.gameObject.SetActive(entryFilterActivity);
				entryFilter.onValueChange.AddListener((e) => { filterEntries(entryFilter); });
			}
		}

		/// <summary>
		/// Matches by substring on the shown text, ignoring case; an empty filter matches every
		/// entry, since any string contains the empty string.
		/// </summary>
		private void filterEntries(InputField input) {
			for (int i = 0; i < entries.Count; ++i) {
				if (!entries[i].Text.text.ToLower().Contains(input.text.ToLower())) {
					entries[i].gameObject.SetActive(false);
				}
				else {
					entries[i].gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// The prefab is active only while cloning, so the clone can run its Awake, which sets its
		/// original colour and click listener before Data and Display are assigned.
		/// </summary>
		private void spawnEntry(T data) {
			entryPrefab.SetActive(true); // see Entry's Awake()
			var entry = entryPrefab.Spawn<GenericChooserEntry<T>>(entryContainer, false);
			entry.Data = data;
			entry.Display = displayDelegate(data);
			if (displayImageDelegate != null)
				entry.DisplayImage = displayImageDelegate (data);
			entry.OnSelect += entrySelected;
			entries.Add(entry);
			entryPrefab.SetActive(false);
		}

		private void entrySelected(GenericChooserEntry<T> entry) {
			// Clicking the entry that is already selected is ignored; otherwise the previous one
			// is unhighlighted before the new one is highlighted.
			if (selectedEntry == entry) {
				return;
			}
			if (selectedEntry != null) {
				selectedEntry.IsSelected = false;
			}
			selectedEntry = entry;
			selectedEntry.IsSelected = true;
		}

		private void clear() {
			entries.ForEach(x => Destroy(x.gameObject));
			entries.Clear();
		}

		private void okButtonClicked() {
			if (selectedEntry != null) {
				IsOpen = false;
				if (onEntryChosen != null) {
					onEntryChosen(selectedEntry.Data);
				}
			}
		}

		private void cancelButtonClicked() {
			IsOpen = false;
			if (onCancelClicked != null)
				onCancelClicked();
		}
	}
}
