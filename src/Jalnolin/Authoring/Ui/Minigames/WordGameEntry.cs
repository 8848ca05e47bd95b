/*
 * Makes a clickable word that flips its own selection, shows the background while selected, and
 * reports its Index with the new state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
	[RequireComponent(typeof(Button))]
	public class WordGameEntry : MonoBehaviour
	{
		[SerializeField]
		private Image background;

		[SerializeField]
		private UnityEngine.UI.Text displayText;

		private Button button;

		private bool isSelected;

		public delegate void EntryToggledDelegate(int index, bool newValue);

		public EntryToggledDelegate OnToggle;

		public int Index { get; set; }
		public string Name { set { displayText.text = value; } }

		public bool IsSelected
		{
			// Setting this from code updates the background but does not call OnToggle. Because of
			// that, restoring marks does not change the game data.
			set
			{
				isSelected = value;
				background.gameObject.SetActive(value);
			}
		}

		private void Awake()
		{
			button = GetComponent<Button>();
			button.onClick.AddListener(valueToggled);
		}

		private void valueToggled()
		{
			// IsSelected has no getter, so the current state is read from the field.
			IsSelected = !isSelected;

			if (OnToggle != null)
				OnToggle(Index, isSelected);
		}
	}
}
