/*
 * Wraps a dropdown that lists the allowed text alignments by enum name and converts between the
 * chosen option and a TextAlignmentOptions value, reporting user changes through
 * OnAlignmentChanged.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Jalnolin.Common;

namespace Jalnolin.Authoring.Ui {
	public class AlignmentChooser : MonoBehaviour {
		[SerializeField] private Dropdown dropdown;

		public Action<TextAlignmentOptions> OnAlignmentChanged;

		private void Awake() {			
			dropdown.AddOptions(Config.AllowedTextAlignments.Select(x => x.ToString()).ToList());
		}

		public bool interactable {
			set {
				dropdown.interactable = value;
			}
		}

		public TextAlignmentOptions Value {
			get {
				return getValue();
			}
			set {
				updateView(value);
			}
		}

		/// <summary>
		/// Listeners are detached while the selection moves, so setting Value never raises
		/// OnAlignmentChanged; because the listener is attached only here, user changes are
		/// reported only after Value has been set once.
		/// </summary>
		private void updateView(TextAlignmentOptions value) {
			dropdown.onValueChanged.RemoveAllListeners();
			dropdown.value = dropdown.options.FindIndex(x => x.text.Equals(value.ToString()));
			dropdown.onValueChanged.AddListener(valueChanged);
		}

		private void valueChanged(int newValue) {
			if (OnAlignmentChanged != null)
				OnAlignmentChanged(getValue(newValue));
		}

		private TextAlignmentOptions getValue(int? index = null) {
			if(index == null) {
				index = dropdown.value;
			}
			return (TextAlignmentOptions)Enum.Parse(typeof(TextAlignmentOptions), dropdown.options[(int)index].text);
		}
	}
}
