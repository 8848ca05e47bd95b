/*
 * Test helper that shows an error dialog with a counter from the component's context menu.
 */
using UnityEngine;
using Jalnolin.Framework;

namespace Jalnolin.Tests
{
	public class DialoguesTest : MonoBehaviour
	{
		private int errorCount;

		private void Awake()
		{
			// The helper survives scene loads, so the count carries over.
			DontDestroyOnLoad (gameObject);
		}

		[ContextMenu("Show Error")]
		private void ShowError()
		{
			errorCount++;
			this.ShowErrorDialog (errorCount.ToString());
		}
	}
}
