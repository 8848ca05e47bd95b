/*
 * Builds the editing-tool part of the book-auth scene in code. BookAuthEditingTools adds the tool
 * components to an "EditingTools" child of the canvas, then calls helper builders in a fixed
 * order; each creates a dialog or toolbar under the UI or Toolbar object and hands its parts to
 * Build.Set under field names. Small helpers (Dialog, ColorButton, SliderPopup, On, TwoState) make
 * the repeated pieces, and SoundThumbnail and EngineHost.Prefab make the templates that dialogs
 * receive as prefab fields. The colour picker window is built before the text editor because the
 * font styler is given it. The spread and its pages must already exist, since the page managers go
 * on them and AnimationPanel reads a Page's elementPrefab. Minigames uses reflection both to find
 * each editor type from its GameTypes name and to build the selector's private map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalnolin.Authoring.Ui;
using Jalnolin.Authoring.Ui.Minigames;
using Jalnolin.Common;
using Jalnolin.Framework.Minigames;
using UnityEngine;
using UnityEngine.UI;
using UiImage = UnityEngine.UI.Image;
using UiText = UnityEngine.UI.Text;

namespace Jalnolin.Host
{
    /// <summary>
    /// The editing tools of book-auth: the text editor, the element toolbars with their
    /// popups, sounds, animations, links, mini-games, book and page look, and the playlist. The
    /// dialogs go under the UI object, whose UiManager hides them at start; the engine's wiring
    /// gives every field that has one object of its type in the scene. Set here: labels, prefabs,
    /// the editors of the mini-game selector, and fields of types with many instances (colour
    /// buttons, sliders, popups, two-state buttons).
    /// </summary>
    public static partial class Scenes
    {
        static partial void BookAuthEditingTools(GameObject canvas)
        {
            // ChildNamed searches only direct children, so "UI" must sit right under the canvas;
            // if it is missing, ui is null and the later calls on ui.transform fail.
            GameObject ui = ChildNamed(canvas, "UI");
            GameObject tools = Build.Child(canvas, "EditingTools");
            tools.AddComponent<TextElementEditor>();
            tools.AddComponent<SoundAdder>();
            tools.AddComponent<AnimationAdder>();
            tools.AddComponent<LinkAdder>();
            tools.AddComponent<MinigameAdder>();
            tools.AddComponent<BookSettingsManager>();
            new GameObject("AnimationManager").AddComponent<AnimationManager>();

            // Built first, because TextEditor passes this same window to the font styler as its
            // colorPicker.
            ColorPickerWindow picker = ColorPickerWindow(ui);
            // The image selector's "override the book's background" toggle starts on, as Unity's UI
            // menu makes toggles: the book background dialog hides it and needs it on.
            var images = ui.transform.GetComponentInChildren<ImageSelector>();
            Build.Set(images, "overrideDefaultsToggle", On(images.gameObject, "overrideDefaultsToggle"));
            TextEditor(ui, picker);
            SoundSelector(ui);
            LinkEditor(ui);
            Minigames(ui);
            FontStyleDialog(ui);
            Dialog<PageSelector>(ui, "PageSelector", "leftPage", "rightPage", "close");
            PlaylistDialog(ui);
            // The element toolbars go under the canvas's direct child named "Toolbar", while the
            // background toolbar goes straight under the canvas.
            ElementToolbars(ChildNamed(canvas, "Toolbar"));
            BackgroundToolbar(canvas);

            // The spread's own managers sit on the Spread they require; the page's on each Page.
            var spread = canvas.transform.GetComponentInChildren<Jalnolin.Authoring.Ui.Spread>();
            spread.gameObject.AddComponent<SpreadSettingsManager>();
            spread.gameObject.AddComponent<PlaylistManager>();
            foreach (var page in spread.GetComponentsInChildren<Jalnolin.Authoring.Ui.Page>())
                page.gameObject.AddComponent<PageSettingsManager>();
            // Runs last, after the page managers are added: it needs the spread object and reads
            // the elementPrefab of the first Page found under it.
            AnimationPanel(ui, spread.gameObject);
        }

        /// <summary>
        /// Returns the first direct child whose name matches exactly, in sibling order.
        /// Grandchildren are not searched, and the result is null when nothing matches.
        /// </summary>
        private static GameObject ChildNamed(GameObject parent, string name)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
                if (parent.transform.GetChild(i).name == name)
                    return parent.transform.GetChild(i).gameObject;
            return null;
        }

        /// <summary>
        /// A dialog with labelled buttons (name + "Button").
        /// </summary>
        private static T Dialog<T>(GameObject parent, string name, params string[] buttons) where T : Component
        {
            var dialog = Build.Add<T>(parent, name);
            // Each name is used with "Button" appended, both as the field and as the object name.
            // The label is the name with its first letter upper-cased, so "copyFromHtml" gives
            // copyFromHtmlButton labelled "CopyFromHtml".
            foreach (string button in buttons)
                Build.Set(dialog, button + "Button", Build.Button(dialog.gameObject, button + "Button", char.ToUpper(button[0]) + button.Substring(1)));
            return dialog;
        }

        private static ColorPickerWindow ColorPickerWindow(GameObject ui)
        {
            // The window gets okButton, cancelButton and closeButton, plus its own ColorPicker
            // child stored as colorPicker.
            var window = Dialog<ColorPickerWindow>(ui, "ColorPickerWindow", "ok", "cancel", "close");
            Build.Set(window, "colorPicker", Build.Add<ColorPicker>(window.gameObject, "colorPicker"));
            return window;
        }

        /// <summary>
        /// The default name matches the "colorButton" field used by FontControls, the outline and
        /// shadow popups and the font styler. Each call makes a new button labelled "Colour".
        /// </summary>
        private static ColorChooserButton ColorButton(GameObject parent, string name = "colorButton")
        {
            Button button = Build.Button(parent, name, "Colour");
            return button.gameObject.AddComponent<ColorChooserButton>();
        }

        private static FloatSlider Slider(GameObject parent, string name)
        {
            return Build.Add<FloatSlider>(parent, name);
        }

        private static FloatSliderPopup SliderPopup(GameObject parent, string name)
        {
            var popup = Build.Add<FloatSliderPopup>(parent, name);
            // The slider is made as a child of the popup itself, so every popup owns a separate
            // FloatSlider.
            Build.Set(popup, "floatSlider", Slider(popup.gameObject, "floatSlider"));
            return popup;
        }

        private static Toggle On(GameObject parent, string name)
        {
            Toggle toggle = Build.Add<Toggle>(parent, name);
            // The toggle is switched on before it is handed back, so callers get it already in the
            // on state.
            toggle.isOn = true;
            return toggle;
        }

        private static TwoStateButton TwoState(GameObject parent, string name)
        {
            return Build.Add<TwoStateButton>(parent, name);
        }

        /// <summary>
        /// The alignment, colour, spacing, outline and shadow controls a text toolbar and the
        /// book font style dialog share.
        /// </summary>
        private static void FontControls(Component target, GameObject parent)
        {
            // Controls are created as children of parent but assigned to fields of target. Both
            // callers pass the same component for the two arguments.
            Build.Set(target, "alignmentChooser", Build.Add<AlignmentChooser>(parent, "alignmentChooser"));
            Build.Set(target, "colorButton", ColorButton(parent));
            // These three popups share one shape: each is a FloatSliderPopup stored under a field
            // of the same name as its object.
            foreach (string name in new[] { "characterSpacingPopup", "lineSpacingPopup", "faceSoftnessPopup" })
                Build.Set(target, name, SliderPopup(parent, name));
            // The outline popup gets its own colour button and width slider, separate from the
            // toolbar's colour button.
            var outline = Build.Add<OutlineOptionsPopup>(parent, "outlineOptionsPopup");
            Build.Set(outline, "colorButton", ColorButton(outline.gameObject));
            Build.Set(outline, "floatSlider", Slider(outline.gameObject, "floatSlider"));
            Build.Set(target, "outlineOptionsPopup", outline);
            var shadow = Build.Add<ShadowOptionsPopup>(parent, "shadowOptionsPopup");
            Build.Set(shadow, "colorButton", ColorButton(shadow.gameObject));
            // The shadow popup takes a colour button plus three plain sliders, each stored under
            // the name it was built with.
            foreach (string name in new[] { "xOffsetSlider", "yOffsetSlider", "softnessSlider" })
                Build.Set(shadow, name, Slider(shadow.gameObject, name));
            Build.Set(target, "shadowOptionsPopup", shadow);
        }

        /// <summary>
        /// The text dialog; its input field is the one the font styler wraps tags around.
        /// </summary>
        private static void TextEditor(GameObject ui, ColorPickerWindow picker)
        {
            // This gives okButton, cancelButton, closeButton and copyFromHtmlButton.
            var editor = Dialog<Jalnolin.Authoring.Ui.TextEditor>(ui, "TextEditor", "ok", "cancel", "close", "copyFromHtml");
            // Toggles start on, as Unity's UI menu makes them.
            Build.Set(editor, "previewToggle", On(editor.gameObject, "previewToggle"));
            // The same input instance is given to the editor and then to the styler, so the style
            // buttons act on the text being edited.
            var input = Build.Add<CustomInputField>(editor.gameObject, "inputField");
            Build.Set(editor, "inputField", input);
            // The styler sits inside the editor's object, not under ui, and gets bold, italics,
            // underline and strikethrough buttons.
            var styler = Dialog<TextEditorFontStyler>(editor.gameObject, "FontStyler", "bold", "italics", "underline", "strikethrough");
            Build.Set(styler, "inputField", input);
            Build.Set(styler, "colorButton", ColorButton(styler.gameObject));
            Build.Set(styler, "colorPicker", picker);
        }

        private static void SoundSelector(GameObject ui)
        {
            var selector = Dialog<SoundSelector>(ui, "SoundSelector", "ok", "cancel", "close", "remove", "refresh");
            // Passing null for more gives a plain entry with only the name display, the selection
            // indicator and the preview button.
            Build.Set(selector, "thumbnailPrefab", SoundThumbnail<SoundSelectorThumbnail>("SoundThumbnail", null));
        }

        /// <summary>
        /// A sound entry: its name, selection mark and preview button (and, for the playlist, a
        /// remove button and the drag handler).
        /// </summary>
        private static GameObject SoundThumbnail<T>(string name, Action<GameObject, T> more) where T : SoundSelectorThumbnail
        {
            // The callback receives the new template object g and builds it in place.
            return EngineHost.Prefab(name, g =>
            {
                g.AddComponent<RectTransform>();
                g.AddComponent<UiImage>();
                // The component is added as T so the playlist can use PlaylistEntryButton; the
                // constraint keeps it a SoundSelectorThumbnail, whose fields are set next.
                var thumb = g.AddComponent<T>();
                Build.Set(thumb, "nameDisplay", Build.Add<UiText>(g, "nameDisplay"));
                Build.Set(thumb, "selectionIndicator", Build.Child(g, "selectionIndicator"));
                Build.Set(thumb, "previewButton", TwoState(g, "previewButton"));
                // The extra step runs only after the shared parts exist, so it can add to the same
                // object and thumbnail.
                if (more != null)
                    more(g, thumb);
            });
        }

        private static void PlaylistDialog(GameObject ui)
        {
            // This gives okButton, cancelButton and addNewButton, with no close button.
            var dialog = Dialog<PlaylistDialog>(ui, "PlaylistDialog", "ok", "cancel", "addNew");
            Build.Set(dialog, "thumbnailPrefab", SoundThumbnail<PlaylistEntryButton>("PlaylistEntry", (g, entry) =>
            {
                Build.Set(entry, "removeButton", Build.Button(g, "removeButton", "Remove"));
                // The drag handler goes on the entry object itself, beside its
                // PlaylistEntryButton.
                g.AddComponent<PlaylistEntryDragHandler>();
            }));
        }

        private static void LinkEditor(GameObject ui)
        {
            var editor = Dialog<LinkEditor>(ui, "LinkEditor", "ok", "cancel", "close", "remove", "copyFromHtml");
            // The link editor takes a plain InputField, unlike the text editor's CustomInputField.
            Build.Set(editor, "linkInputField", Build.Add<InputField>(editor.gameObject, "linkInputField"));
        }

        private static void FontStyleDialog(GameObject ui)
        {
            var dialog = Dialog<FontStyleDialog>(ui, "FontStyleDialog", "ok", "close", "cancel", "default");
            // The dialog serves as both target and parent, so its font controls are its own
            // children.
            FontControls(dialog, dialog.gameObject);
        }

        /// <summary>
        /// The text, image and video toolbars under the Toolbar, each with its rotation popup.
        /// </summary>
        private static void ElementToolbars(GameObject toolbar)
        {
            var text = Build.Add<TextToolbar>(toolbar, "TextToolbar");
            Build.Set(text, "editTextButton", Build.Button(text.gameObject, "editTextButton", "Edit text"));
            // The text toolbar gets the same font controls as the font style dialog, plus its edit
            // button.
            FontControls(text, text.gameObject);
            // The image toolbar gets nothing of its own here; its only control is the rotation
            // popup added in the loop below.
            var image = Build.Add<ImageToolbar>(toolbar, "ImageToolbar");
            var video = Build.Add<VideoToolbar>(toolbar, "VideoToolbar");
            Build.Set(video, "volumeChooser", SliderPopup(video.gameObject, "volumeChooser"));
            Build.Set(video, "playbackSpeedChooser", SliderPopup(video.gameObject, "playbackSpeedChooser"));
            Build.Set(video, "previewButton", TwoState(video.gameObject, "previewButton"));
            // The rotation popup is added to all three toolbars; the array type requires each one
            // to be an ElementToolbar.
            foreach (ElementToolbar each in new ElementToolbar[] { text, image, video })
                Build.Set(each, "rotationPopup", SliderPopup(each.gameObject, "rotationPopup"));
        }

        private static void BackgroundToolbar(GameObject canvas)
        {
            var toolbar = Build.Add<BackgroundToolbar>(canvas, "BackgroundToolbar");
            // This follows the same naming as Dialog, so "book3dRoom" becomes book3dRoomButton
            // labelled "Book3dRoom".
            foreach (string name in new[] { "resetTheme", "bookBackground", "book3dRoom", "pageBackground", "page3dRoom", "bookFontStyle", "playlist" })
                Build.Set(toolbar, name + "Button", Build.Button(toolbar.gameObject, name + "Button", char.ToUpper(name[0]) + name.Substring(1)));
        }

        /// <summary>
        /// The animation panel with its keyframe list and keyframe panel; the ghost elements of
        /// the keyframes and their guide lines are drawn over the spread.
        /// </summary>
        private static void AnimationPanel(GameObject ui, GameObject spread)
        {
            // This gives closeButton, deleteButton and addKeyframeButton.
            var panel = Dialog<AnimationPanel>(ui, "AnimationPanel", "close", "delete", "addKeyframe");
            Build.Set(panel, "keyframeViewPrefab", EngineHost.Prefab("KeyframeView", g =>
            {
                g.AddComponent<RectTransform>();
                Build.Set(g.AddComponent<AnimationKeyframeView>(), "deleteKeyframeButton", Build.Button(g, "deleteKeyframeButton", "Delete"));
            }));

            var keyframe = Build.Add<AnimationKeyframePanel>(panel.gameObject, "keyframePanel");
            // Each of the three inputs is a PlusMinusInput with "+" and "-" buttons, stored on the
            // keyframe panel under its own name.
            foreach (string name in new[] { "delayInput", "durationInput", "soundDelayInput" })
            {
                var input = Build.Add<PlusMinusInput>(keyframe.gameObject, name);
                Build.Set(input, "increaseButton", Build.Button(input.gameObject, "increaseButton", "+"));
                Build.Set(input, "decreaseButton", Build.Button(input.gameObject, "decreaseButton", "-"));
                Build.Set(keyframe, name, input);
            }
            Build.Set(keyframe, "selectSoundButton", Build.Button(keyframe.gameObject, "selectSoundButton", "Sound"));
            Build.Set(keyframe, "previewAnimationButton", TwoState(keyframe.gameObject, "previewAnimationButton"));

            // The controller is not added here. It is read from the panel's own object, so it must
            // already be there once AnimationPanel has been added.
            var controller = panel.GetComponent<AnimationDummyElementController>();
            // The container is a new child of the spread object, not of the UI object.
            Build.Set(controller, "dummyElementContainer", Build.Child(spread, "dummyElementContainer").transform);
            // The elementPrefab of the first Page under the spread is read, and its Element is
            // taken, so the dummy can reuse the same image, text and video prefabs.
            var element = ((GameObject)Build.Get(spread.transform.GetComponentInChildren<Jalnolin.Authoring.Ui.Page>(), "elementPrefab")).GetComponent<Jalnolin.Authoring.Ui.Element>();
            Build.Set(controller, "dummyElementPrefab", EngineHost.Prefab("DummyElement", g =>
            {
                g.AddComponent<RectTransform>();
                var dummy = g.AddComponent<Jalnolin.Authoring.Ui.Element>();
                foreach (string name in new[] { "imagePrefab", "textPrefab", "videoPrefab" })
                    Build.Set(dummy, name, Build.Get(element, name));
                // AnimationDummyElement is added after the Element has received its three prefabs.
                g.AddComponent<AnimationDummyElement>();
            }));
            // The line is spawned as the Authoring.Ui Image its bare name binds to.
            Build.Set(controller, "connectionLinePrefab", EngineHost.Prefab("ConnectionLine", g => { g.AddComponent<RectTransform>(); g.AddComponent<Jalnolin.Authoring.Ui.Image>(); }));
        }

        /// <summary>
        /// The mini-game selector (one button per game type) and the seven editors it opens.
        /// </summary>
        private static void Minigames(GameObject ui)
        {
            // The selector gets only closeButton and cancelButton; its game buttons come from the
            // template below.
            var selector = Dialog<MinigameSelector>(ui, "MinigameSelector", "close", "cancel");
            Build.Set(selector, "minigameButtonPrefab", EngineHost.Prefab("MinigameButton", g =>
            {
                g.AddComponent<RectTransform>();
                Build.Add<UiText>(g, "Text");
                g.AddComponent<MinigameTypeEntry>();
            }));

            // One WordEntry template is shared by the rhyming, segmented and match-the-blocks
            // editors.
            GameObject entry = EngineHost.Prefab("WordEntry", g =>
            {
                g.AddComponent<RectTransform>();
                Build.Set(g.AddComponent<RhymingWordsGameEntry>(), "inputField", g.GetComponent<InputField>());
                Build.Button(g, "soundButton", "Sound");
            });
            var editors = new Dictionary<GameTypes, AMinigameEditor>();
            // One editor is built for every value of GameTypes, and the dictionary is filled under
            // the same keys.
            foreach (GameTypes type in Enum.GetValues(typeof(GameTypes)))
            {
                // The type name comes from the enum name. StoryMapping gives
                // "Jalnolin.Authoring.Ui.Minigames.StoryMappingGameEditor", while WordGame adds no
                // extra "Game" and gives "...WordGameEditor". A name with no matching type yields
                // null, and MakeGenericMethod then fails.
                Type editorType = typeof(AMinigameEditor).Assembly.GetType("Jalnolin.Authoring.Ui.Minigames." + type + (type == GameTypes.WordGame ? "" : "Game") + "Editor");
                // Each editor gets its own child of ui, named after the type, such as
                // "TextImageEditor".
                GameObject child = Build.Child(ui, type + "Editor");
                // The image button is made first: the editor's OnEnable uses it once it is awake.
                TextImageGameImageButton imageButton = type == GameTypes.MatchTheBlocks ? Build.Button(child, "addImageButton", "Image").gameObject.AddComponent<TextImageGameImageButton>() : null;
                // AddComponent<T> is called through reflection because the type is known only at
                // run time. Type.EmptyTypes selects the parameterless generic overload, which is
                // then closed over editorType.
                var editor = (AMinigameEditor)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(editorType).Invoke(child, null);
                // Every editor gets ok, cancel, close and remove buttons, named and labelled as
                // Dialog does.
                foreach (string button in new[] { "ok", "cancel", "close", "remove" })
                    Build.Set(editor, button + "Button", Build.Button(child, button + "Button", char.ToUpper(button[0]) + button.Substring(1)));
                if (imageButton != null)
                    Build.Set(editor, "addImageButton", imageButton);
                // Only these three editor kinds get the shared WordEntry; the others get their
                // entry templates after the loop.
                if (editor is RhymingWordsGameEditor || editor is SegmentedWordsGameEditor || editor is MatchTheBlocksGameEditor)
                    Build.Set(editor, "gameEntryPrefab", entry);
                editors[type] = editor;
            }
            var blocks = editors[GameTypes.MatchTheBlocks];
            // Unlike the image button, the sound button is added after the editor exists and is
            // set on it directly.
            Build.Set(blocks, "addSoundButton", Build.Button(blocks.gameObject, "addSoundButton", "Sound"));
            Build.Set(editors[GameTypes.StoryMapping], "gameEntryPrefab", EngineHost.Prefab("StoryEntry", g =>
            {
                g.AddComponent<RectTransform>();
                g.AddComponent<StoryMappingGameEntry>();
            }));
            Build.Set(editors[GameTypes.TextImage], "imageButtonPrefab", EngineHost.Prefab("ImageButton", g =>
            {
                g.AddComponent<RectTransform>();
                Build.Add<UiText>(g, "Text");
                g.AddComponent<TextImageGameImageButton>();
            }));
            Build.Set(editors[GameTypes.PrefixSuffix], "letterPrefab", EngineHost.Prefab("Letter", g =>
            {
                g.AddComponent<RectTransform>();
                Build.Add<UiText>(g, "Text");
                g.AddComponent<PrefixSuffixGameEntry>();
            }));
            Build.Set(editors[GameTypes.WordGame], "wordPrefab", EngineHost.Prefab("Word", g =>
            {
                g.AddComponent<RectTransform>();
                g.AddComponent<WordGameEntry>();
            }));

            // MinigameSelector's non-public nested TypedGameObjects type is looked up by name. A
            // List of that type is then created, so it can be assigned to the selector's
            // editorMap.
            Type mapType = typeof(MinigameSelector).GetNestedType("TypedGameObjects", System.Reflection.BindingFlags.NonPublic);
            IList map = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(mapType));
            foreach (KeyValuePair<GameTypes, AMinigameEditor> pair in editors)
                map.Add(Struct(mapType, "Type", pair.Key, "Editor", pair.Value));
            Build.Set(selector, "editorMap", map);
        }
    }
}
