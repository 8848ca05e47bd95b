/*
 * Makes a button that shows the name of one minigame type and reports that type through OnClick
 * when it is pressed.
 */
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
	// [Minigame Dialog] - Buttons that each show an editor for a specific Minigame type
	[RequireComponent(typeof(Button))]
	public class MinigameTypeEntry : MonoBehaviour
	{
		public delegate void GameTypeSelectedDelegate(GameTypes type);

		private GameTypes gameType;

		public GameTypeSelectedDelegate OnClick;

		public GameTypes GameType
		{
			set
			{
				// Sets the stored type, the GameObject name and the label text from the same
				// value. The label is the first Text found among the children.
				gameType = value;
				name = value.ToString();
				GetComponentInChildren<UnityEngine.UI.Text>().text = value.ToString();
			}
		}

		private void Awake()
		{
			// The listener is added once, in Awake. OnClick can be set or replaced later without
			// being wired again.
			GetComponent<Button>().onClick.AddListener(buttonClicked);
		}

		private void buttonClicked()
		{
			if (OnClick != null)
				OnClick(gameType);
		}
	}
}
