using Jalnolin.Authoring;
using Jalnolin.Authoring.Ui;
using Jalnolin.Common.Ui;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace Jalnolin.Host
{
    /// <summary>
    /// The new-book scene (auth-create): CreateBookMenu with its fields, its Create and Load
    /// buttons and the size presets.
    /// </summary>
    public static partial class Scenes
    {
        public const string AuthCreate = "auth-create";

        private static void BuildAuthCreate()
        {
            GameObject canvas = Build.Add<Canvas>(null, "AuthCreate").gameObject;
            CreateBookMenu menu = Build.Add<CreateBookMenu>(canvas, "CreateBookMenu");
            Build.Set(menu, "isOpen", true);
            InputField width = Build.Add<InputField>(menu.gameObject, "widthField");
            InputField height = Build.Add<InputField>(menu.gameObject, "heightField");
            Build.Set(menu, "widthField", width);
            Build.Set(menu, "heightField", height);
            Build.Set(menu, "createBookButton", Build.Button(menu.gameObject, "createBookButton", "Create"));
            Build.Set(menu, "loadBookButton", Build.Button(menu.gameObject, "loadBookButton", "Load"));

            // Each preset shows a spread of two pages: half its width and its height, in cm.
            Preset(menu.gameObject, "Square", new Vector2(400, 200), width, height);
            Preset(menu.gameObject, "Portrait", new Vector2(420, 297), width, height);
            Preset(menu.gameObject, "Landscape", new Vector2(594, 210), width, height);
        }

        /// <summary>
        /// The book files of a book-auth reached through --create-new: AuthoringManager with its
        /// BookCacher, in place of BookSaver and BookLoader (they answer the same save and load
        /// events, so a scene holds one or the other). For the book-auth builder to call.
        /// </summary>
        public static void BookAuthFiles(GameObject parent)
        {
            GameObject files = Build.Child(parent, "BookFiles");
            files.AddComponent<BookCacher>();
            files.AddComponent<AuthoringManager>();
        }

        private static void Preset(GameObject menu, string name, Vector2 size, InputField width, InputField height)
        {
            Button button = Build.Button(menu, name, "");
            button.GetComponent<RectTransform>().sizeDelta = size;
            TemplateButton template = button.gameObject.AddComponent<TemplateButton>();
            Build.Set(template, "widthField", width);
            Build.Set(template, "heightField", height);
            Build.Set(template, "unitsToCm", 0.1f);
            Build.Set(template, "text", button.GetComponentInChildren<Text>());
        }
    }
}
