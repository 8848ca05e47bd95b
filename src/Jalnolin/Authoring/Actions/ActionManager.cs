/*
 * Keeps the undo and redo history for the authoring scene. Actions arrive as messages and are
 * appended to the undo list, which holds at most maxHistoryLength entries. Ctrl or Cmd with Z or
 * Y, and the UndoAction and RedoAction messages, move the newest action between the two lists.
 * Selecting a spread wipes both lists. The observers added in Awake are removed again in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalnolin.Framework.Input;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Actions
{
	public class ActionManager : MonoBehaviour, 
		IMessageReceiver<IUndoableAction>, IMessageReceiver, IMessageReceiver<int>
	{
		[SerializeField] private InputManager inputManager;
		private LinkedList<IUndoableAction> undoableActions;
		private LinkedList<IUndoableAction> redoableActions;
		/// <summary>
		/// With the default of 100, pushing a 101st action drops the oldest one.
		/// </summary>
		[SerializeField] private int maxHistoryLength = 100;

		public void Awake()
		{
			undoableActions = new LinkedList<IUndoableAction> ();
			redoableActions = new LinkedList<IUndoableAction> ();

			// ActionOccurred and PushUndoableAction both carry an action, and both feed the same
			// push handler.
			this.AddObserver<IUndoableAction> (Events.ActionOccurred, Events.PushUndoableAction);
			this.Observe (Events.UndoAction, Events.RedoAction);
			this.AddObserver<int> (Events.SpreadSelected);
		}

		public void Start()
		{
			// Each shortcut is bound once for Control and once for Command.
			inputManager.ObserveKey (KeyCode.Z, undo, KeyCode.LeftControl);
			inputManager.ObserveKey (KeyCode.Z, undo, KeyCode.LeftCommand);
			inputManager.ObserveKey (KeyCode.Y, redo, KeyCode.LeftControl);
			inputManager.ObserveKey (KeyCode.Y, redo, KeyCode.LeftCommand);
		}

		public void OnDestroy()
		{
			this.RemoveObserver<IUndoableAction> (Events.ActionOccurred, Events.PushUndoableAction);
			this.StopObserving (Events.UndoAction, Events.RedoAction);
			this.RemoveObserver<int> (Events.SpreadSelected);
		}

		/// <summary>
		/// The key parameter only lets this method serve as an input callback; it is ignored. An
		/// empty undo list makes the call a no-op.
		/// </summary>
		private void undo(KeyCode key = KeyCode.None)
		{
			if (undoableActions.Count == 0)
				return;

			// The newest action is taken off before it is undone, then moved onto the redo list:
			// undoing a spread reorder selects a spread, which clears both lists.
			var action = undoableActions.Last.Value;
			undoableActions.RemoveLast ();
			action.Undo ();

			redoableActions.AddLast (action);

			this.PostMessage (Events.RefreshToolbar);
		}

		/// <summary>
		/// Redo moves an action back onto the undo list without a size check. The list cannot grow
		/// past the cap, because each redone action first left it through undo.
		/// </summary>
		private void redo(KeyCode key = KeyCode.None)
		{
			if (redoableActions.Count == 0)
				return;

			var action = redoableActions.Last.Value;
			redoableActions.RemoveLast ();
			action.Redo ();

			undoableActions.AddLast (action);

			this.PostMessage (Events.RefreshToolbar);
		}

		#region IMessageReceiver implementation

		public void onMessageReceived (int messageType, IUndoableAction payload)
		{
			// Checking for equality is enough, since entries are only added one at a time.
			if (undoableActions.Count == maxHistoryLength)
				undoableActions.RemoveFirst ();

			undoableActions.AddLast (payload);

			// A new action ends the old redo branch, so redo can only replay actions undone since
			// the last new one.
			if (redoableActions.Count > 0) 
				redoableActions.Clear ();
		}

		#endregion

		#region IMessageReceiver implementation

		public void onMessageReceived (int messageType)
		{
			switch ((Events)messageType) {
				case Events.UndoAction:
					undo ();
					break;

				case Events.RedoAction:
					redo ();
					break;
			}
		}

		#endregion

		#region IMessageReceiver implementation

		public void onMessageReceived (int messageType, int payload)
		{
			// A spread change makes earlier actions stale, so both histories are emptied.
			if (messageType == (int)Events.SpreadSelected) {
				undoableActions.Clear ();
				redoableActions.Clear ();
			}
		}

		#endregion
	}
}
