/*
 * Holds session-wide login values in a static store and provides the login form, whose OK action
 * closes the screen and hands the typed username and password to a listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

namespace Jalnolin.Common {
	public static class LoginCredentials {
		private static string username;
		private static string password;
		private static int spread;
		private static bool vrEnabled;
		private static string accessToken;

		public static string AccessToken { get { return accessToken; } set { accessToken = value; } }
		public static string Username { get { return username; } set { username = value; } }
		public static bool VrEnabled { get { return vrEnabled; } set { vrEnabled = value; } }
		public static string Password { get { return password; } set { password = value; } }
		public static int ProjectID {
			get {
				return projectID;
			}
			set {
				projectID = value;
			}
		}
		public static int EpisodeID {
			get {
				return episodeID;
			}
			set {
				episodeID = value;
			}
		}
		public static int Spread {
			get {
				return spread;
			}
			set {
				spread = value;
			}
		}
		/// <summary>
		/// Project and episode IDs start at -1 rather than 0; the other values start at their type
		/// defaults.
		/// </summary>
		private static int projectID = -1;
		private static int episodeID = -1;
	}
}

namespace Jalnolin.Common.Ui {
	public class LoginScreen : MenuBehaviour {
		[SerializeField] private InputField usernameField;
		[SerializeField] private InputField passwordField;
		[SerializeField] private Button okButton;

		public Action<string, string> OnOkClicked;

		public override void Awake () {
			base.Awake ();
			okButton.onClick.AddListener (okClicked);
		}

		/// <summary>
		/// Public so login can be triggered without the button, as MenuNavigation does on Return.
		/// The screen closes even when no listener is set, but only with a listener is the username
		/// logged and passed on.
		/// </summary>
		public void okClicked() {
			IsOpen = false;
			if (OnOkClicked != null) {
				Debug.LogFormat("Loging with {0}", usernameField.text);
				OnOkClicked(usernameField.text, passwordField.text);
			}
		}

		public void setUsernamePassword(string username, string password) {
			usernameField.text = username;
			passwordField.text = password;
		}
	}
}
