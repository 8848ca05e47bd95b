/*
 * Shows a dialog with one button for each GameTypes value. Clicking a button opens the editor that
 * editorMap pairs with that type and passes it the callbacks given to Open. The selector then
 * hides itself. Edit skips the buttons and sends existing data straight to the editor for
 * data.Type. Hide clears the stored callbacks, so they only last for one Open.
 */
using System;
using System.Collections.Generic;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui.Minigames
{
	public class MinigameSelector : MonoBehaviour, IPopupDialog, ICenteredDialog
	{
		[Serializable]
		private struct TypedGameObjects
		{
			public GameTypes Type;
			public AMinigameEditor Editor;
		}

		[SerializeField]
		private GameObject minigameButtonPrefab;

		[SerializeField]
		private Transform buttonContainer;

		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private Button cancelButton;

		[SerializeField]
		private List<TypedGameObjects> editorMap;

		private Action<Minigame> onEditorSubmitted;
		private Action onEditorCanceled;

		public RectTransform DialogRectTransform { get { return (RectTransform)transform; } }

		private AMinigameEditor this[GameTypes type]
		{
			get
			{
				// If no entry in editorMap matches the type, List.Find returns a default struct,
				// and its Editor is null.
				return editorMap.Find(x => x.Type == type).Editor;
			}
		}

		private void Awake()
		{
			// The template is switched on only around each Spawn call, and it stays inactive
			// afterwards.
			minigameButtonPrefab.SetActive(false);

			foreach (var type in Enum.GetValues(typeof(GameTypes)))
			{
				minigameButtonPrefab.SetActive(true);
				var entry = minigameButtonPrefab.Spawn<MinigameTypeEntry>(buttonContainer, false);
				entry.GameType = (GameTypes)type;
				entry.OnClick = openEditor;
				minigameButtonPrefab.SetActive(false);
			}

			cancelButton.onClick.AddListener(cancelClicked);
			closeButton.onClick.AddListener(cancelClicked);
		}

		private void cancelClicked()
		{
			if (onEditorCanceled != null)
				onEditorCanceled();

			Hide();
		}

		public void Open(Action<Minigame> onEditorSubmitted = null, Action onEditorCanceled = null)
		{
			this.onEditorSubmitted = onEditorSubmitted;
			this.onEditorCanceled = onEditorCanceled;

			gameObject.SetActive(true);
		}
		public void Edit(Minigame data, Action<Minigame> onEditorSubmitted = null, Action onMinigameRemoved = null, Action onEditorCanceled = null)
		{
			this[data.Type].Edit(data, onEditorSubmitted, onMinigameRemoved, onEditorCanceled);
			Hide();
		}

		public void Hide()
		{
			onEditorSubmitted = null;
			onEditorCanceled = null;

			gameObject.SetActive(false);
		}

		private void openEditor(GameTypes type)
		{
			// The callbacks are read here before Hide runs. Hide nulls them, so calling it first
			// would hand nulls to the editor.
			this[type].Open(onEditorSubmitted, onEditorCanceled);
			Hide();
		}
	}
}
