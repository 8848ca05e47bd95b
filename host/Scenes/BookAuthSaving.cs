using Jalnolin.Authoring.Services;
using Jalnolin.Authoring.Ui;
using Jalnolin.Common.Ui;
using UnityEngine;
using UiText = UnityEngine.UI.Text;

namespace Jalnolin.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Saving, loading and autosave (or the book files), the status chooser and the statistics
        /// dialog (popups the UiManager hides at start), the project info, and the tooltips of the
        /// Edit and View menus' buttons (their labels).
        /// </summary>
        static partial void BookAuthSaving(GameObject canvas)
        {
            // A new book (--create-new) has no episode on the server: it is saved to and loaded
            // from files instead.
            if (Settings.CreateNew)
                BookAuthFiles(canvas);
            else
            {
                var saving = new GameObject("Saving");
                saving.AddComponent<BookSaver>();
                saving.AddComponent<BookLoader>();
                saving.AddComponent<AutoBookSaver>();
            }

            GameObject ui = canvas.transform.GetComponentsInChildren<UiManager>(true)[0].gameObject;
            var chooser = Build.Add<StatusChooserDialog>(ui, "StatusChooserDialog");
            Build.Set(chooser, "okButton", Build.Button(chooser.gameObject, "okButton", "OK"));
            Build.Set(chooser, "cancelButton", Build.Button(chooser.gameObject, "cancelButton", "Cancel"));
            GameObject container = Build.Child(chooser.gameObject, "entryContainer");
            GameObject entry = Build.Child(container, "entryPrefab");
            entry.SetActive(false);
            Build.Set(entry.AddComponent<StatusChooserEntry>(), "selectedColor", new Color(1f, 0.8f, 0.2f, 1f));
            Build.Set(chooser, "entryContainer", container.transform);
            Build.Set(chooser, "entryPrefab", entry);

            var analytics = Build.Add<BookAnalyticsDialog>(ui, "BookAnalyticsDialog");
            Build.Set(analytics, "closeButton", Build.Button(analytics.gameObject, "closeButton", "Close"));

            Build.Add<ProjectInfo>(canvas, "ProjectInfo");

            var tooltips = Build.Add<TooltipDisplay>(canvas, "TooltipDisplay");
            Build.Add<TooltipPopup>(tooltips.gameObject, "popup");
            foreach (Component menu in new Component[] { ui.transform.GetComponentInChildren<EditMenuManager>(true), ui.transform.GetComponentInChildren<ViewMenuManager>(true) })
                foreach (UnityEngine.UI.Button button in menu.GetComponentsInChildren<UnityEngine.UI.Button>(true))
                    Build.Set(button.gameObject.AddComponent<TooltipBehaviour>(), "text", button.GetComponentInChildren<UiText>().text);
        }
    }
}
