/*
 * Makes one editable story row with a text field, a toggle and a remove button. Each event is
 * forwarded to the owning editor together with the row itself, which the editor uses to find the
 * row's index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
	[RequireComponent(typeof(InputField))]
	public class StoryMappingGameEntry : MonoBehaviour
	{
		[SerializeField]
		private Button removeStoryButton;
		[SerializeField]
		private Toggle inContextToggle;

		private InputField inputField;

		public delegate void StoryMappingGameEntryDelegate(StoryMappingGameEntry entry);
		public delegate void DataChangedDelegate(StoryMappingGameEntry entry, string text, bool inContext);

		public bool IsInContext { get { return inContextToggle.isOn; } set { inContextToggle.isOn = value; } }
		public string Text { get { return inputField.text; } set { inputField.text = value; } }

		public StoryMappingGameEntryDelegate OnRemoveClicked { get; set; }
		public DataChangedDelegate OnDataChanged { get; set; }

		private void Awake()
		{
			inputField = GetComponent<InputField>();

			// onEndEdit fires when editing finishes, not on every keystroke. Stories is updated
			// only then.
			inputField.onEndEdit.AddListener(textChanged);
			inContextToggle.onValueChanged.AddListener(contextChanged);
			removeStoryButton.onClick.AddListener(removeStoryClicked);
		}

		private void removeStoryClicked()
		{
			if (OnRemoveClicked != null)
				OnRemoveClicked(this);
		}

		private void contextChanged(bool newValue)
		{
			// Sends the current text with the new toggle state, so the editor always receives a
			// complete pair.
			if (OnDataChanged != null)
				OnDataChanged(this, Text, newValue);
		}

		private void textChanged(string newValue)
		{
			if (OnDataChanged != null)
				OnDataChanged(this, newValue, IsInContext);
		}
	}
}
