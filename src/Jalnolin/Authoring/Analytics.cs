/*
 * Sends authoring events to Google Analytics through one shared instance. The category names the
 * project and episode that are current, which load messages keep up to date.
 */
using UnityEngine;
using Jalnolin.Common;
using Jalnolin.Framework;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring
{
	public class Analytics : MonoBehaviour, IMessageReceiver<int>
	{
		public enum Actions {
			CreateElement,
			MoveElement,
			DeleteElement,
			UndoAction,
			RedoAction
		}

		private static Analytics instance;
		[SerializeField] private GoogleAnalyticsV4 googleAnalytics;
		[SerializeField] private int projectId;
		[SerializeField] private int episodeId;

		private void Awake()
		{
			// A second copy only loses this component, not its GameObject, so the first instance
			// goes on serving all static calls.
			if (instance != null) {
				Destroy (this);
				return;
			}

			instance = this;

			this.AddObserver (
				Events.ProjectLoaded,
				Events.EpisodeLoaded
			);
		}

		private void OnDestroy()
		{
			this.RemoveObserver (
				Events.ProjectLoaded,
				Events.EpisodeLoaded
			);
		}

		/// <summary>
		/// When analytics is turned off in the config, the call returns before it touches the
		/// instance.
		/// </summary>
		public static void LogEvent(
			Actions action,
			string label = null,
			long? value = null
		) {
			if (!Config.EnableAnalytics)
				return;

			// For project 3 and episode 7, the category reads "Project 3 - Episode 7" and the
			// action reads the enum name, such as "MoveElement".
			var builder = new EventHitBuilder ()
				.SetEventCategory (string.Format("Project {0} - Episode {1}", instance.projectId, instance.episodeId))
				.SetEventAction (action.ToString ());

			// An empty label and a missing value are left out of the hit.
			if (!string.IsNullOrEmpty (label))
				builder.SetEventLabel (label);

			if (value.HasValue)
				builder.SetEventValue (value.Value);

			instance.googleAnalytics.LogEvent (builder);
		}

		public void onMessageReceived (int messageType, int payload)
		{
			switch ((Events)messageType)
			{
				case Events.EpisodeLoaded:
					episodeId = payload;
					break;

				case Events.ProjectLoaded:
					projectId = payload;
					break;
			}
		}
	}
}
