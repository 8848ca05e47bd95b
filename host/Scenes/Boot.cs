using Jalnolin.Common;
using Jalnolin.Common.Ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnolin.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The boot scene: the objects that live for the whole session.
        /// </summary>
        private static void BuildBoot()
        {
            var configuration = ScriptableObject.CreateInstance<Configuration>();
            // The program talks to the API the host was given, never to the hosts written in
            // Configuration.cs.
            configuration.ApiHost = Settings.ApiUrl;
            configuration.AssetBundleHost = Settings.ApiUrl;
            configuration.Version = "1";
            configuration.DefaultLocale = "en_US";
            configuration.DropdownFontSizes = new float[] { 20, 30, 40, 50, 60, 80, 100 };
            configuration.Languages = new[] { new LanguagePack { LanguageCode = "en_US" }, new LanguagePack { LanguageCode = "ja_JP" } };
            // The editor asks which episode to open.
            configuration.AutomaticalyLoadFirstEpisode = false;

            var managers = new GameObject("Managers");
            Build.Set(managers.AddComponent<Config>(), "configuration", configuration);
            Build.Set(managers.GetComponent<Config>(), "applicationMode", Settings.Mode);
            managers.AddComponent<ScreenManager>();
            new GameObject("RestManager").AddComponent<RestManager>();
            managers.AddComponent<StateManager>();
            // Analytics hears the project and episode ids that login posts before book-auth opens.
            managers.AddComponent<Jalnolin.Authoring.Analytics>();
            // The libraries' stand-in picture for a thumbnail that could not be fetched.
            var thumbnail = new Texture2D(64, 64);
            configuration.DefaultThumbnail = Sprite.Create(thumbnail, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            managers.AddComponent<ImageLibrary>();
            managers.AddComponent<GifLibrary>();
            managers.AddComponent<AudioLibrary>();
            managers.AddComponent<VideoLibrary>();
            var font = ScriptableObject.CreateInstance<TMPro.TMP_FontAsset>();
            font.name = configuration.DefaultFontName;
            // The font asset TextMesh Pro brings into every project.
            var liberation = ScriptableObject.CreateInstance<TMPro.TMP_FontAsset>();
            liberation.name = "LiberationSans SDF";
            Build.Set(managers.AddComponent<FontLibrary>(), "fonts", new System.Collections.Generic.List<TMPro.TMP_FontAsset> { font, liberation });
            managers.AddComponent<EventSystem>();
            managers.AddComponent<WebglUriSettings>();
            new GameObject("DialoguesTest").AddComponent<Jalnolin.Tests.DialoguesTest>();

            BuildDialogs();
        }

        /// <summary>
        /// The dialog canvas every scene uses.
        /// </summary>
        private static void BuildDialogs()
        {
            GameObject canvas = Build.Add<Canvas>(null, "Persistent").gameObject;
            Build.Set(canvas.AddComponent<Persistent>(), "m_Singleton", true);

            Dialog<ErrorDialog>(canvas, "ErrorDialog", "OK");
            Dialog<AlertDialog>(canvas, "AlertDialog", "Cancel");
            Dialog<InputDialog>(canvas, "InputDialog", "Cancel");

            LoadDialog load = Dialog<LoadDialog>(canvas, "LoadDialog", "Cancel");
            GameObject entry = Build.Child(Build.Child(load.gameObject, "entryContainer"), "entryPrefab");
            entry.AddComponent<Image>();
            entry.AddComponent<Button>();
            Build.Set(entry.AddComponent<LoadDialogEntry>(), "text", Build.Add<Text>(entry, "text"));
            Build.Set(load, "entryPrefab", entry);
            Build.Set(load, "entryContainer", entry.transform.parent);

            Build.Add<LoadingScreen>(canvas, "LoadingScreen");
            // The menus' loading overlay, hidden until asked for.
            MenuLoadingScreen menuLoading = Build.Add<MenuLoadingScreen>(canvas, "MenuLoadingScreen");
            GameObject overlay = Build.Child(menuLoading.gameObject, "m_LoadingScreen");
            overlay.SetActive(false);
            Build.Set(menuLoading, "m_LoadingScreen", overlay);
        }

        /// <summary>
        /// A dialog with its title and message texts (translated on the way, as TranslateMe does)
        /// and its labelled buttons.
        /// </summary>
        private static T Dialog<T>(GameObject canvas, string name, string cancelLabel) where T : MenuBehaviour
        {
            T dialog = Build.Add<T>(canvas, name);
            foreach (string field in new[] { "title", "message" })
            {
                Text text = Build.Add<Text>(dialog.gameObject, field);
                Build.Set(dialog, field, text);
                if (dialog is ErrorDialog)
                    Build.Set(dialog, field == "title" ? "m_TranslateTitle" : "m_TranslateMessage", text.gameObject.AddComponent<TranslateMe>());
            }
            Build.Set(dialog, "cancelButton", Build.Button(dialog.gameObject, "cancelButton", cancelLabel));
            if (!(dialog is ErrorDialog) || dialog is AlertDialog)
                Build.Set(dialog, "okButton", Build.Button(dialog.gameObject, "okButton", "OK"));
            return dialog;
        }
    }
}
