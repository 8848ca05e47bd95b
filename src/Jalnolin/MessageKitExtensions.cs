/*
 * Wraps MessageKitLite so callers register, remove and post messages keyed by the Events enum cast
 * to its int value, and builds dialog, tooltip and undo messages on top of that. Each payload
 * shape has its own channel: plain posts reach receivers added with Observe, Post<T> reaches
 * AddObserver<T> receivers, and Post<T,U> reaches AddObserver<T,U> receivers. Sender and receiver
 * must therefore agree on the exact generic types. The UnityEngine.Object parameter of the posting
 * methods only provides extension-call syntax and is not read.
 */
using System;
using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Authoring.Actions;

using Jalnolin.Common.Ui;

namespace Jalnolin
{
	public static class MessageKitExtensions {

		/// <summary>
		/// Registers the receiver once per listed event; passing no events registers nothing.
		/// </summary>
		public static void Observe( this IMessageReceiver iface, params Events[] events ) {
			foreach (var evt in events)
			{
				MessageKitLite.AddObserver( (int)evt, iface);
			}
		}

		public static void StopObserving( this IMessageReceiver iface, params Events[] events ) {
			foreach (var evt in events)
			{
				MessageKitLite.RemoveObserver( (int)evt, iface);
			}
		}

		// Message - sends an Enum used to look up the event
		public static void PostMessage( this UnityEngine.Object obj, Events evt ) { MessageKitLite.Post( (int)evt ); }

		#region Generic Messages

		// MessageT<T> - Generic version: sends an Enum used to look up the event and a concrete type (eg. a string) as the payload
		public static void AddObserver<T>( this IMessageReceiver<T> iface, params Events[] events ) {
			foreach (var evt in events)
			{
				MessageKitLite<T>.AddObserver( (int)evt, iface);
			}
		}

		public static void RemoveObserver<T>( this IMessageReceiver<T> iface, params Events[] events ) {
			foreach (var evt in events)
			{
				MessageKitLite<T>.RemoveObserver( (int)evt, iface);
			}
		}

		/// <summary>
		/// T is inferred from the payload's static type, so a payload typed as a subclass reaches
		/// only receivers registered for that subclass type.
		/// </summary>
		public static void Post<T>( this UnityEngine.Object obj, Events evt, T payload ) {
			MessageKitLite<T>.Post( (int)evt, payload );
		}

		#endregion

		#region Messages

		// Message - sends an Enum used to look up the event
		public static void Post( this UnityEngine.Object obj, Events evt ) { MessageKitLite.Post( (int)evt ); }

		#endregion

		#region Generic Message <T, U>

		// MessageT<T, U> - Generic version: sends an Enum used to look up the event and two concrete types as the payload
		public static void AddObserver<T, U>( this IMessageReceiver<T, U> iface, params Events[] events ) {
			foreach (var evt in events)
			{
				MessageKitLite<T, U>.AddObserver( (int)evt, iface);
			}
		}

		public static void RemoveObserver<T, U>( this IMessageReceiver<T, U> iface, params Events[] events ) {
			foreach (var evt in events)
			{
				MessageKitLite<T, U>.RemoveObserver( (int)evt, iface);
			}
		}

		
		public static void Post<T, U>( this UnityEngine.Object obj, Events evt, T payload1, U payload2 ) {
			MessageKitLite<T, U>.Post( (int)evt, payload1, payload2 );
		}

		// More payloads after the first arrive together as one array: Post(evt, key, "1", "4") reaches IMessageReceiver<string, string[]>
		public static void Post<T, U>( this UnityEngine.Object obj, Events evt, T payload1, params U[] payloads ) {
			// With exactly one extra argument, the call binds to the two-payload overload above
			// instead of this one, because a normal-form match beats a params expansion.
			MessageKitLite<T, U[]>.Post( (int)evt, payload1, payloads );
		}

		#endregion
		
	}

	#region Error Dialog

	/// <summary>
	/// Both the notification and error variants post Events.ShowErrorDialog with ErrorDialog.Data.
	/// When no title is given, the title is Application.productName, and onDismissal is stored in
	/// OnCancelButton.
	/// </summary>
	public static class ErrorDialogExtensions {
		public static void ShowNotificationDialog(this UnityEngine.Object obj, string message, System.Action onDismissal = null) {
			ShowNotificationDialog(obj, Application.productName, message, onDismissal);
		}

		/// <summary>
		/// This overload is not an extension method, so it is called as
		/// ErrorDialogExtensions.ShowNotificationDialog(obj, title, message) or reached through the
		/// shorter overload.
		/// </summary>
		public static void ShowNotificationDialog(UnityEngine.Object obj, string title, string message, System.Action onDismissal = null) {
			obj.ShowErrorDialog(title, message, onDismissal);
		}

		public static void ShowErrorDialog(this UnityEngine.Object obj, string message, System.Action onDismissal = null) {
			obj.ShowErrorDialog(Application.productName, message, onDismissal);
		}

		public static void ShowErrorDialog(this UnityEngine.Object obj, string title, string message, System.Action onDismissal = null) {
			// This resolves to Post<T> with T as ErrorDialog.Data, so only receivers added with
			// AddObserver<ErrorDialog.Data> see it.
			obj.Post(Events.ShowErrorDialog, new ErrorDialog.Data() {
				Title = title,
				Message = message,
				OnCancelButton = onDismissal
			});
		}
	}

  	#endregion

	#region YesNo Dialog
	
	/// <summary>
	/// Yes/No and Ok/Cancel differ only in the event posted. Both carry AlertDialog.Data, with the
	/// positive callback in OnOkClicked and the negative one, which may be null, in OnCancelButton.
	/// </summary>
	public static class YesNoDialogExtensions {
		public static void ShowYesNoDialog(this UnityEngine.Object obj, string message, Action onYesClicked, Action onNoClicked = null) {
			obj.ShowYesNoDialog(Application.productName, message, onYesClicked, onNoClicked);
        }

		public static void ShowYesNoDialog(this UnityEngine.Object obj, string title, string message, Action onYesClicked, Action onNoClicked = null) {
			showDialog(obj, Events.ShowYesNoDialog, title, message, onYesClicked, onNoClicked);
        }

		public static void ShowOkCancelDialog(this UnityEngine.Object obj, string message, Action onOkClicked, Action onCancelClicked = null) {
			obj.ShowOkCancelDialog(Application.productName, message, onOkClicked, onCancelClicked);
        }

		public static void ShowOkCancelDialog(this UnityEngine.Object obj, string title, string message, Action onOkClicked, Action onCancelClicked = null) {
			showDialog(obj, Events.ShowOkCancelDialog, title, message, onOkClicked, onCancelClicked);
        }

		private static void showDialog(UnityEngine.Object obj, Events evt, string title, string message, Action onOkClicked, Action onCancelClicked) {
			obj.Post(evt, new AlertDialog.Data() {
				Title = title,
				Message = message,
				OnOkClicked = onOkClicked,
                OnCancelButton = onCancelClicked
			});
        }
	}

	#endregion

	#region SaveLoad Dialog

	/// <summary>
	/// Load and save dialogs post different data types, LoadDialog.Data and InputDialog.Data, so
	/// their receivers register on different generic channels; both OK callbacks receive a string.
	/// </summary>
	public static class SaveLoadDialogExtensions {
		public static void ShowLoadDialog(this UnityEngine.Object obj, string message, Action<string> okButtonClicked, Action cancelButtonClicked = null) {
			obj.ShowLoadDialog(Application.productName, message, okButtonClicked, cancelButtonClicked);
        }

		public static void ShowLoadDialog(this UnityEngine.Object obj, string title, string message, Action<string> okButtonClicked, Action cancelButtonClicked = null) {
			obj.Post(Events.ShowLoadDialog, new LoadDialog.Data() {
				Title = title,
				Message = message,
				OnOkButton = okButtonClicked,
				OnCancelButton = cancelButtonClicked
			});
        }

		public static void ShowSaveDialog(this UnityEngine.Object obj, string message, Action<string> okButtonClicked, Action cancelButtonClicked = null) {
            Debug.Log("ShowSaveDialog");
            obj.ShowSaveDialog(Application.productName, message, okButtonClicked, cancelButtonClicked);
        }

		public static void ShowSaveDialog(this UnityEngine.Object obj, string title, string message, Action<string> okButtonClicked, Action cancelButtonClicked = null) {
			obj.Post(Events.ShowSaveDialog, new InputDialog.Data() {
				Message = message,
                Title = title,
				OnOkButton = okButtonClicked,
				OnCancelButton = cancelButtonClicked
			});
        }
	}

	#endregion

	#region Miscelaneous

	/// <summary>
	/// ShowTooltip sends the popup's current Text as a string payload, while HideTooltip sends no
	/// payload. PostAction posts under the IUndoableAction type itself, so the undo receiver must
	/// observe IMessageReceiver&lt;IUndoableAction&gt; rather than a concrete action type.
	/// </summary>
	public static class MiscelaneousMessageKitExtensions {

		public static void ShowTooltip(this Authoring.Ui.ITooltipPopup iface) {
			MessageKitLite<string>.Post((int)Events.ShowTooltip, iface.Text);
		}

		public static void HideTooltip(this Authoring.Ui.ITooltipPopup iface) {
			MessageKitLite.Post((int)Events.HideTooltip);
		}

		public static void PostAction(this UnityEngine.Object obj, IUndoableAction action) {
			MessageKitLite<IUndoableAction>.Post((int)Events.PushUndoableAction, action);
		}

	}

	#endregion
}
