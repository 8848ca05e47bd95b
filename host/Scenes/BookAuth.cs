using System;
using System.Collections.Generic;
using System.Reflection;
using Jalnolin.Authoring;
using Jalnolin.Authoring.Actions;
using Jalnolin.Authoring.Ui;
using Jalnolin.Authoring.Workspace;
using Jalnolin.Common;
using Jalnolin.Framework.Input;
using Jalnolin.Player.Rendering;
using UnityEngine;
using UnityEngine.UI;
using UiImage = UnityEngine.UI.Image;
using UiText = UnityEngine.UI.Text;

namespace Jalnolin.Host
{
    /// <summary>
    /// The authoring workspace (book-auth): the spread being edited, the element handling, the
    /// menus, the toolbar and the spread list. Each part has its own method; the editing tools are
    /// in BookAuthTools.cs.
    /// </summary>
    public static partial class Scenes
    {
        public const string BookAuth = "book-auth";

        private static void BuildBookAuth()
        {
            GameObject canvas = Build.Add<Canvas>(null, "BookAuth").gameObject;
            new GameObject("InputManager").AddComponent<InputManager>();
            new GameObject("ElementPool").AddComponent<ElementPool>();
            new GameObject("ActionManager").AddComponent<ActionManager>();
            new GameObject("StateManipulator").AddComponent<Jalnolin.Authoring.Dbg.StateManipulator>();
            Jalnolin.Authoring.Ui.Spread spread = BookAuthWorkspace(canvas);
            GameObject handling = BookAuthElementHandling(spread.gameObject);
            BookAuthMenus(canvas, handling);
            BookAuthToolbar(canvas);
            BookAuthPageManager(canvas);
            BookAuthMedia();
            BookAuthEditingTools(canvas);
            BookAuthSaving(canvas);
        }

        /// <summary>
        /// The editing tools (text, toolbars, sounds, animations, links, mini-games, backgrounds,
        /// playlists), written beside this file.
        /// </summary>
        static partial void BookAuthEditingTools(GameObject canvas);

        /// <summary>
        /// Saving, loading, autosave, statistics, project info, tooltips and analytics, written
        /// beside this file.
        /// </summary>
        static partial void BookAuthSaving(GameObject canvas);

        /// <summary>
        /// The view (zoom and pan) holding the Workspace with its Spread of two Pages and the
        /// separator between them.
        /// </summary>
        private static Jalnolin.Authoring.Ui.Spread BookAuthWorkspace(GameObject canvas)
        {
            GameObject view = Build.Child(canvas, "View");
            view.AddComponent<ViewZoomer>();
            view.AddComponent<TransformPanner>();
            var workspace = Build.Add<Workspace>(view, "Workspace");
            var separator = Build.Add<UiImage>(workspace.gameObject, "Separator");
            separator.rectTransform.sizeDelta = new Vector2(10, 0);
            separator.gameObject.AddComponent<PageSeparator>();
            Build.Set(workspace, "separator", separator);

            var spread = Build.Add<Jalnolin.Authoring.Ui.Spread>(workspace.gameObject, "Spread");
            Build.Set(workspace, "spreadContainer", spread);
            GameObject elementPrefab = ElementPrefab();
            // Unused by the panner; pointed at the prefab's so no stray element is made for it.
            Build.Set(view.GetComponent<TransformPanner>(), "elementDragHandler", elementPrefab.GetComponent<ElementDragHandler>());
            foreach (string side in new[] { "LeftPage", "RightPage" })
            {
                var page = Build.Add<Jalnolin.Authoring.Ui.Page>(spread.gameObject, side);
                Build.Set(page, "elementPrefab", elementPrefab);
                Build.Set(spread, side == "LeftPage" ? "leftPage" : "rightPage", page);
            }
            Build.Set(spread, "hierarchyPanel", HierarchyPanel(canvas));
            return spread;
        }

        /// <summary>
        /// The page element wrapper with its image, text and video graphics.
        /// </summary>
        private static GameObject ElementPrefab()
        {
            GameObject image = EngineHost.Prefab("ImageGraphic", g => { g.AddComponent<RectTransform>(); g.AddComponent<Jalnolin.Authoring.Ui.Image>(); });
            GameObject text = EngineHost.Prefab("TextGraphic", g => { g.AddComponent<RectTransform>(); g.AddComponent<Jalnolin.Authoring.Ui.Text>(); });
            GameObject video = EngineHost.Prefab("VideoGraphic", g => { g.AddComponent<RectTransform>(); g.AddComponent<Jalnolin.Authoring.Ui.Video>(); });
            return EngineHost.Prefab("Element", g =>
            {
                g.AddComponent<RectTransform>();
                var element = g.AddComponent<Jalnolin.Authoring.Ui.Element>();
                Build.Set(element, "imagePrefab", image);
                Build.Set(element, "textPrefab", text);
                Build.Set(element, "videoPrefab", video);
            });
        }

        /// <summary>
        /// The element hierarchy panel of the current spread, one row per element.
        /// </summary>
        private static SpreadHierarchyPanel HierarchyPanel(GameObject canvas)
        {
            var panel = Build.Add<SpreadHierarchyPanel>(canvas, "SpreadHierarchyPanel");
            panel.gameObject.AddComponent<ToggleGroup>();
            Build.Set(panel, "closeButton", Build.Button(panel.gameObject, "closeButton", "Close"));
            Build.Set(panel, "lockButton", Build.Add<TwoStateButton>(panel.gameObject, "lockButton"));
            GameObject row = Build.Child(panel.gameObject, "elementPrefab");
            row.AddComponent<Toggle>();
            var prefab = row.AddComponent<SpreadHierarchyElementPrefab>();
            Build.Set(prefab, "deleteElementButton", Build.Button(row, "deleteElementButton", "Delete"));
            Build.Set(prefab, "lockElementButton", Build.Add<TwoStateButton>(row, "lockElementButton"));
            Build.Set(panel, "elementPrefab", row);
            // A popup: closed until the spread list's hierarchy button opens it.
            panel.gameObject.SetActive(false);
            return panel;
        }

        /// <summary>
        /// The managers that create, delete, copy, lock, order, select and transform elements.
        /// </summary>
        private static GameObject BookAuthElementHandling(GameObject spread)
        {
            GameObject handling = new GameObject("ElementHandling");
            handling.AddComponent<ElementCreator>();
            handling.AddComponent<ElementDeleter>();
            handling.AddComponent<ElementCopier>();
            handling.AddComponent<ElementLocker>();
            handling.AddComponent<ElementOrderChanger>();
            handling.AddComponent<ElementSelector>();
            handling.AddComponent<FitToPageHandler>();

            // The grab handles, a prefab the transformer makes under the spread: four corners (free,
            // they turn into rotation handles with Ctrl) and four edges, each with its opposite
            // handle. Anchored to the container's corners and edge midpoints, they follow its size,
            // which follows the selected element's; the container starts empty, so Awake's scaling
            // by GrabPointSize leaves them on their anchors.
            // Top and Bottom keep the width (XAxis), Left and Right the height (YAxis).
            GameObject prefab = EngineHost.Prefab("GrabPointContainer", g =>
            {
                g.AddComponent<RectTransform>().sizeDelta = Vector2.zero;
                var container = g.AddComponent<GrabPointContainer>();
                var points = new List<GrabPoint>();
                var cursor = new Texture2D(16, 16);
                var names = new[] { "TopLeft", "TopRight", "BottomRight", "BottomLeft", "Top", "Right", "Bottom", "Left" };
                var anchors = new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0), new Vector2(0.5f, 1), new Vector2(1, 0.5f), new Vector2(0.5f, 0), new Vector2(0, 0.5f) };
                for (int i = 0; i < names.Length; i++)
                {
                    var point = Build.Add<GrabPoint>(g, names[i]);
                    var rect = (RectTransform)point.transform;
                    rect.anchorMin = rect.anchorMax = anchors[i];
                    rect.anchoredPosition = Vector2.zero;
                    rect.sizeDelta = Vector2.one;
                    Build.Set(point, "hoverCursor", cursor);
                    Build.Set(point, "defaultCursor", cursor);
                    Build.Set(point, "constraint", i < 4 ? GrabPoint.ConstraintTypes.None : (i % 2 == 0 ? GrabPoint.ConstraintTypes.XAxis : GrabPoint.ConstraintTypes.YAxis));
                    points.Add(point);
                }
                for (int i = 0; i < points.Count; i++)
                    Build.Set(points[i], "oppositePoint", points[i < 4 ? (i + 2) % 4 : 4 + (i - 2) % 4].transform);
                Build.Set(container, "grabPoints", points);
            });
            var transformer = handling.AddComponent<ElementTransformer>();
            Build.Set(transformer, "grabPointContainerPrefab", prefab);
            Build.Set(transformer, "grabPointContainer", spread.transform);
            return handling;
        }

        /// <summary>
        /// The menu bar: File (close, full screen), Edit, View, Create and Insert, each a TopMenu
        /// the UiManager opens, with the selectors the Create menu opens.
        /// </summary>
        private static void BookAuthMenus(GameObject canvas, GameObject handling)
        {
            GameObject ui = Build.Child(canvas, "UI");
            ui.AddComponent<Animator>();
            var uiManager = ui.AddComponent<UiManager>();
            var menuBar = Build.Add<MenuBar>(ui, "MenuBar");
            Build.Set(menuBar, "closeButton", Build.Button(menuBar.gameObject, "closeButton", "Close"));
            Build.Set(menuBar, "fullscreenButton", Build.Button(menuBar.gameObject, "fullscreenButton", "Full screen"));

            GameObject edit = Menu(ui, uiManager, "Edit");
            var editMenu = edit.transform.parent.gameObject.AddComponent<EditMenuManager>();
            Build.Set(editMenu, "uiManager", uiManager);
            foreach (string name in new[] { "preview", "save", "saveAs", "load", "undo", "redo", "copy", "cut", "paste", "delete" })
                Build.Set(editMenu, name + "Button", Build.Button(edit, name + "Button", char.ToUpper(name[0]) + name.Substring(1)));

            GameObject view = Menu(ui, uiManager, "View");
            var viewMenu = view.transform.parent.gameObject.AddComponent<ViewMenuManager>();
            foreach (string name in new[] { "resetView", "bookAnalytics", "backgroundToolbar" })
                Build.Set(viewMenu, name + "Button", Build.Button(view, name + "Button", char.ToUpper(name[0]) + name.Substring(1)));

            GameObject create = Menu(ui, uiManager, "Create");
            var createMenu = create.transform.parent.gameObject.AddComponent<Jalnolin.Authoring.Ui.Menus.CreateMenu>();
            foreach (string name in new[] { "Image", "Text", "Video" })
                Build.Set(createMenu, "create" + name + "Button", Build.Button(create, "create" + name + "Button", name));

            GameObject insert = Menu(ui, uiManager, "Insert");
            var insertMenu = insert.transform.parent.gameObject.AddComponent<Jalnolin.Authoring.Ui.Menus.InsertMenu>();
            foreach (string name in new[] { "Sound", "Minigame", "Animation", "Link" })
                Build.Set(insertMenu, "insert" + name + "Button", Build.Button(insert, "insert" + name + "Button", name));

            var creator = handling.GetComponent<ElementCreator>();
            Build.Set(creator, "imageSelector", Selector<ImageSelector, ImageSelectorThumbnail>(ui, "ok", "cancel", "refresh", "close", "noImage"));
            Build.Set(creator, "videoSelector", Selector<VideoSelector, VideoSelectorThumbnail>(ui, "ok", "cancel", "refresh", "close"));
        }

        /// <summary>
        /// A TopMenu: a button on the bar that opens it (as the scene wires UiManager.OpenMenu)
        /// and its contents, shown while it is open. Returns the contents. The menu's manager goes
        /// on the TopMenu, which stays active, so it hears the book while the menu is closed.
        /// </summary>
        private static GameObject Menu(GameObject ui, UiManager uiManager, string name)
        {
            var menu = Build.Add<TopMenu>(ui, name);
            Button button = menu.gameObject.AddComponent<Button>();
            button.onClick.AddListener(() => uiManager.OpenMenu(menu));
            Build.Set(menu, "text", Build.Add<UiText>(menu.gameObject, "Text"));
            ((UiText)Build.Get(menu, "text")).text = name;
            GameObject contents = Build.Child(menu.gameObject, "contents");
            Build.Set(menu, "contents", contents);
            return contents;
        }

        /// <summary>
        /// An asset selector with its labelled buttons, its container and its thumbnail template.
        /// </summary>
        private static T Selector<T, TThumbnail>(GameObject ui, params string[] buttons) where T : Component where TThumbnail : Component
        {
            var selector = Build.Add<T>(ui, typeof(T).Name);
            foreach (string name in buttons)
                Build.Set(selector, name + "Button", Build.Button(selector.gameObject, name + "Button", char.ToUpper(name[0]) + name.Substring(1)));
            GameObject container = Build.Child(selector.gameObject, "container");
            GameObject thumb = Build.Child(selector.gameObject, "thumbnailPrefab");
            thumb.AddComponent<TThumbnail>();
            Build.Set(selector, "container", container.transform);
            Build.Set(selector, "thumbnailPrefab", thumb);
            return selector;
        }

        /// <summary>
        /// The toolbar above the workspace: the page toolbar (order, lock) and the per-type
        /// element toolbars.
        /// </summary>
        private static void BookAuthToolbar(GameObject canvas)
        {
            var toolbar = Build.Add<Toolbar>(canvas, "Toolbar");
            var page = Build.Add<PageToolbar>(toolbar.gameObject, "PageToolbar");
            Build.Set(page, "bringToFrontButton", Build.Button(page.gameObject, "bringToFrontButton", "Front"));
            Build.Set(page, "sendToBackButton", Build.Button(page.gameObject, "sendToBackButton", "Back"));
            Build.Set(page, "lockElementButton", Build.Add<TwoStateButton>(page.gameObject, "lockElementButton"));
            Build.Set(toolbar, "pageOptions", page);
        }

        /// <summary>
        /// The spread list (thumbnails with their drop areas), its add/remove/hierarchy buttons,
        /// and the previous/next navigator.
        /// </summary>
        private static void BookAuthPageManager(GameObject canvas)
        {
            var manager = Build.Add<PageManager>(canvas, "PageManager");
            foreach (string name in new[] { "addSpread", "removeSpread", "spreadHierarchy" })
                Build.Set(manager, name + "Button", Build.Button(manager.gameObject, name + "Button", char.ToUpper(name[0]) + name.Substring(1)));
            Build.Set(manager, "spreadHolder", Build.Child(manager.gameObject, "spreadHolder").transform);

            GameObject dropArea = EngineHost.Prefab("DropArea", g => { g.AddComponent<RectTransform>(); g.AddComponent<PageManagerThumbnailDropArea>(); });
            Build.Set(manager, "thumbnailPrefab", EngineHost.Prefab("thumbnailPrefab", thumb => Thumbnail(thumb, dropArea)));

            var navigator = Build.Add<SpreadNavigator>(canvas, "SpreadNavigator");
            Build.Set(navigator, "previousSpreadButton", Build.Button(navigator.gameObject, "previousSpreadButton", "<"));
            Build.Set(navigator, "nextSpreadButton", Build.Button(navigator.gameObject, "nextSpreadButton", ">"));
        }

        /// <summary>
        /// A spread's thumbnail (a prefab: the one in the scene would hear the element events).
        /// </summary>
        private static void Thumbnail(GameObject thumb, GameObject dropArea)
        {
            thumb.AddComponent<RectTransform>();
            thumb.AddComponent<LayoutElement>();
            Build.Set(thumb.AddComponent<PageManagerThumbnailDragHandler>(), "dropAreaPrefab", dropArea);
            var thumbnail = thumb.AddComponent<PageManagerThumbnail>();
            Type type = typeof(PageManagerThumbnail);
            Type displayType = type.GetNestedType("TypedSpreadDisplay", BindingFlags.NonPublic);
            Type propertiesType = type.GetNestedType("SpreadDisplayProperties", BindingFlags.NonPublic);
            var types = (Jalnolin.Framework.Spread.Types[])Enum.GetValues(typeof(Jalnolin.Framework.Spread.Types));
            Array displays = Array.CreateInstance(displayType, types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                GameObject container = Build.Child(thumb, types[i].ToString());
                object properties = Struct(propertiesType, "Container", container, "PageNumberDisplay", Build.Add<UiText>(container, "PageNumber"));
                displays.SetValue(Struct(displayType, "Type", types[i], "Containers", properties), i);
            }
            Build.Set(thumbnail, "displays", displays);
            Type holderType = type.GetNestedType("TypedPageHolder", BindingFlags.NonPublic);
            Array holders = Array.CreateInstance(holderType, 1);
            holders.SetValue(Struct(holderType, "Type", Jalnolin.Framework.Book.Types.Normal, "Left", Build.Child(thumb, "Left"), "Right", Build.Child(thumb, "Right")), 0);
            Build.Set(thumbnail, "pageTypesHolders", holders);
            Type contentType = type.GetNestedType("ContentDisplays", BindingFlags.NonPublic);
            foreach (string side in new[] { "left", "right" })
            {
                object content = Activator.CreateInstance(contentType);
                foreach (FieldInfo field in contentType.GetFields())
                    field.SetValue(content, Build.Child(thumb, side + field.Name));
                Build.Set(thumbnail, side + "PageContentsDisplays", content);
            }
        }

        /// <summary>
        /// The video players the Create menu counts and the video previews use.
        /// </summary>
        private static void BookAuthMedia()
        {
            var manager = new GameObject("MediaPlayerManager").AddComponent<MediaPlayerManager>();
            var container = Build.Add<MediaPlayerContainer>(manager.gameObject, "MediaPlayerContainer");
            Build.Set(manager, "mediaPlayerContainer", container);
            Build.Set(container, "mediaPlayerPrefab", EngineHost.Prefab("MediaPlayer", g => g.AddComponent<UniversalMediaPlayer>()));
        }

        /// <summary>
        /// A value of a [Serializable] struct the inspector fills, from field name/value pairs.
        /// </summary>
        private static object Struct(Type type, params object[] fields)
        {
            object value = Activator.CreateInstance(type);
            for (int i = 0; i < fields.Length; i += 2)
                type.GetField((string)fields[i]).SetValue(value, fields[i + 1]);
            return value;
        }
    }
}
