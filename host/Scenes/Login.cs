using Jalnolin.Authoring.Ui;
using Jalnolin.Common;
using Jalnolin.Common.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Host
{
    /// <summary>
    /// The sign-in scene (login), where every session starts: the login screen, the project,
    /// episode and status choosers, the language chooser and the quit button, driven by AutoLogin.
    /// </summary>
    public static partial class Scenes
    {
        public const string Login = "login";

        private static void BuildLogin()
        {
            // The camera every Unity scene has.
            new GameObject("Main Camera").AddComponent<Camera>();
            GameObject canvas = Build.Add<Canvas>(null, "Login").gameObject;

            // Before AutoLogin, so that its Start opens the screen after the screen's own Start.
            LoginScreen screen = Build.Add<LoginScreen>(canvas, "LoginScreen");
            InputField username = Build.Add<InputField>(screen.gameObject, "usernameField");
            InputField password = Build.Add<InputField>(screen.gameObject, "passwordField");
            Build.Set(screen, "usernameField", username);
            Build.Set(screen, "passwordField", password);
            Button ok = Build.Button(screen.gameObject, "okButton", "OK");
            Build.Set(screen, "okButton", ok);
            // The labels take the locale's font once it is loaded.
            ok.GetComponentInChildren<UnityEngine.UI.Text>().gameObject.AddComponent<FontEditBehaviour>();

            Chooser<ProjectChooser, ProjectChooserEntry>(canvas, "ProjectChooser");
            Chooser<EpisodeChooser, EpisodeChooserEntry>(canvas, "EpisodeChooser");
            Chooser<StatusChooser, StatusChooserEntry>(canvas, "StatusChooser");
            LanguageChooser languages = Build.Add<LanguageChooser>(canvas, "LanguageChooser");

            var root = new GameObject("AutoLogin");
            AutoLogin autoLogin = root.AddComponent<AutoLogin>();
            Build.Set(autoLogin, "createNew", Settings.CreateNew);
            Build.Set(autoLogin, "credentials", ScriptableObject.CreateInstance<AutomatedLogin>());
            Build.Set(autoLogin, "m_LanguageChooser", languages.gameObject);
            Button quit = Build.Button(canvas, "QuitButton", "Quit");
            quit.GetComponentInChildren<UnityEngine.UI.Text>().gameObject.AddComponent<FontEditBehaviour>();
            Build.Set(autoLogin, "quitButton", quit);
            MenuNavigation navigation = root.AddComponent<MenuNavigation>();
            Build.Set(navigation, "m_username", username);
            Build.Set(navigation, "m_password", password);
            root.AddComponent<BookMerger>();
            // The developers' analytics tool: once signed in, "menu EpisodeAnalyticsToCSV Create CSV".
            new GameObject("EpisodeAnalyticsToCSV").AddComponent<Jalnolin.Tools.EpisodeAnalyticsToCSV>();
        }

        /// <summary>
        /// A chooser with its OK and Cancel buttons and its entry template inside the entry list.
        /// </summary>
        private static T Chooser<T, TEntry>(GameObject canvas, string name) where T : MenuBehaviour where TEntry : Component
        {
            T chooser = Build.Add<T>(canvas, name);
            Build.Set(chooser, "okButton", Build.Button(chooser.gameObject, "okButton", "OK"));
            Build.Set(chooser, "cancelButton", Build.Button(chooser.gameObject, "cancelButton", "Cancel"));
            GameObject container = Build.Child(chooser.gameObject, "entryContainer");
            GameObject entry = Build.Child(container, "entryPrefab");
            Build.Set(entry.AddComponent<TEntry>(), "selectedColor", new Color(1f, 0.8f, 0.2f, 1f));
            Build.Set(chooser, "entryContainer", container.transform);
            Build.Set(chooser, "entryPrefab", entry);
            return chooser;
        }
    }
}
