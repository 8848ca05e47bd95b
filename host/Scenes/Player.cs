using System.Collections.Generic;
using System.IO;
using Jalnolin.Common;
using Jalnolin.Framework.Input;
using Jalnolin.Player;
using Jalnolin.Player.CameraManagment;
using Jalnolin.Player.Environment;
using Jalnolin.Player.Rendering;
using Jalnolin.Player.VR.Controller;
using Jalnolin.Player.VR.Data;
using UnityEngine;
using UnityEngine.UI;
using DisplayBook = Jalnolin.Player.Display.Book;
using DisplayPage = Jalnolin.Player.Display.Page;
using PageTurnEmulator = Jalnolin.Player.Display.PageTurnEmulator;

namespace Jalnolin.Host
{
    /// <summary>
    /// The reader: book-player (preview and merged projects) and player-main (standalone), the four
    /// environment scenes, the VR module, and the standalone entry that loads a book file.
    /// Geometry: the camera rig at the origin looks along +z at the book 1.5 units ahead, where the
    /// configured field of view (about 44 degrees at 16:9) takes in both pages: pages are
    /// unit quads (a box collider on a child of each page, as the page mesh's), left at x -0.5 and
    /// right at x 0.5. The rendering canvas with its two page cameras is far off to the side.
    /// </summary>
    public static partial class Scenes
    {
        public const string BookPlayer = "book-player";
        public const string PlayerMain = "player-main";
        public const string VrPlayerModule = "vr-player-module";
        public const string PlayerStandalone = "player-standalone";
        public static readonly string[] Environments = { "forest", "sea", "castle", "cave" };

        /// <summary>
        /// Seconds a page-turn clip runs before its animation event ends the turn.
        /// </summary>
        public const float PageTurnSeconds = 1f;

        /// <summary>
        /// Seconds the camera's intro clip runs before the mouse may turn the camera.
        /// </summary>
        public const float CameraIntroSeconds = 2f;

        /// <summary>
        /// book-player (preview: true, the authoring preview and merged projects) or player-main.
        /// </summary>
        private static void BuildPlayer(bool preview)
        {
            var rig = new GameObject("CameraRig");
            var mainCamera = Build.Add<Camera>(rig, "Main Camera");
            mainCamera.gameObject.AddComponent<CameraFOV>();
            var mouseLook = mainCamera.gameObject.AddComponent<MouseLook>();
            // The camera's intro clip ends in the event that hands the camera to the mouse. A right
            // drag turns it toward a point in a box around the book; it eases back to the rig's view.
            var cameraAnimator = mainCamera.gameObject.AddComponent<Animator>();
            cameraAnimator.AddEntryState("CameraIntro", CameraIntroSeconds, "StartController");
            Build.Set(mouseLook, "cameraAnimator", cameraAnimator);
            Build.Set(mouseLook, "bookCameraTransform", rig.transform);
            Build.Set(mouseLook, "z", 1.5f);
            Build.Set(mouseLook, "minXRotation", -1f);
            Build.Set(mouseLook, "maxXRotation", 1f);
            Build.Set(mouseLook, "minYRotation", -0.5f);
            Build.Set(mouseLook, "maxYRotation", 0.5f);

            new GameObject("InputManager").AddComponent<InputManager>();
            new GameObject("PlaylistPlayer").AddComponent<PlaylistPlayer>();
            new GameObject("ControlManager").AddComponent<ControlManager>();
            // Element animations run through the AnimationManager; the boot scene holds none.
            new GameObject("AnimationManager").AddComponent<AnimationManager>();
            // Escape in the preview returns to the edited book.
            if (preview)
                new GameObject("PreviewManager").AddComponent<Jalnolin.Authoring.Ui.PreviewManager>();

            var renderer = Build.Add<BookRenderer>(null, "BookRenderer");
            renderer.transform.position = new Vector3(10000, 0, 0);
            Build.Set(renderer, "spreadPrefab", SpreadPrefab());

            var cameras = new GameObject("CameraContainer").AddComponent<CameraContainer>();
            var renderCameras = new List<Camera>();
            for (int i = 0; i < 2; i++)
            {
                var camera = Build.Add<Camera>(cameras.gameObject, "RenderCamera" + i);
                camera.orthographic = true;
                camera.targetTexture = new RenderTexture(2, 1, 16);
                camera.cullingMask = 1 << LayerMask.NameToLayer("BookRender");
                renderCameras.Add(camera);
            }
            Build.Set(cameras, "cameras", renderCameras);
            // Each page material shows its half of a spread's texture: left pages the left half.
            var materials = new List<Material>();
            for (int i = 0; i < 4; i++)
                materials.Add(new Material(Shader.Find("Unlit/Texture")) { name = "Page" + i, mainTextureScale = new Vector2(0.5f, 1f), mainTextureOffset = new Vector2(i % 2 * 0.5f, 0f) });
            Build.Set(cameras, "materials", materials);

            var adapter = new GameObject("RenderDisplayAdapter").AddComponent<RenderDisplayAdapter>();
            adapter.transform.position = new Vector3(0, 0, 1.5f);
            Build.Set(adapter, "bookPrefab", BookPrefab());

            var media = new GameObject("MediaPlayerManager").AddComponent<MediaPlayerManager>();
            var container = Build.Add<MediaPlayerContainer>(media.gameObject, "MediaPlayerContainer");
            Build.Set(container, "mediaPlayerPrefab", EngineHost.Prefab("MediaPlayer", p => p.AddComponent<UniversalMediaPlayer>()));
            Build.Set(media, "mediaPlayerContainer", container);

            PlayerEnvironments();
            PlayerUi();
        }

        /// <summary>
        /// The turn buttons, the menu and authoring buttons. In VR the buttons are pointed at, so
        /// each carries a collider on the UI layer.
        /// </summary>
        private static void PlayerUi()
        {
            GameObject canvas = Build.Add<Canvas>(null, "PlayerUi").gameObject;
            TurnButton(canvas, "PreviousPageButton", TurnPageButton.Orientation.Previous, new Vector2(-860, 0));
            TurnButton(canvas, "NextPageButton", TurnPageButton.Orientation.Next, new Vector2(860, 0));
            Button menu = Build.Button(canvas, "ReturnToMenuButton", "Menu");
            Build.Set(menu.gameObject.AddComponent<ReturnToMenuButton>(), "button", menu);
            Build.Button(canvas, "ReturnToAuthoringButton", "Edit").gameObject.AddComponent<ReturnToAuthoringButton>();
        }

        private static void TurnButton(GameObject canvas, string name, TurnPageButton.Orientation orientation, Vector2 position)
        {
            Button button = Build.Button(canvas, name, orientation == TurnPageButton.Orientation.Next ? ">" : "<");
            button.GetComponent<RectTransform>().anchoredPosition = position;
            Build.Set(button.gameObject.AddComponent<TurnPageButton>(), "buttonOrientation", orientation);
            button.gameObject.layer = LayerMask.NameToLayer("UI");
            button.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        }

        /// <summary>
        /// The environment objects EnvironmentManager switches; the environment scenes' roots are
        /// parented under them when they load.
        /// </summary>
        private static void PlayerEnvironments()
        {
            var manager = new GameObject("EnvironmentManager").AddComponent<EnvironmentManager>();
            var environments = new GameObject("Environments");
            var mappings = new List<EnvironmentManager.EpisodeEnvironmentMapping>();
            foreach (string description in Environments)
            {
                GameObject environment = Build.Child(environments, description);
                environment.SetActive(false);
                GameObject preview = Build.Child(environment, "Preview");
                var lighting = ScriptableObject.CreateInstance<EnvironmentLightingSettings>();
                lighting.name = description;
                Build.Set(lighting, "skyboxMaterial", new Material(Shader.Find("Skybox/6 Sided")) { name = description + "-sky" });
                Build.Set(lighting, "ambientColor", Color.white);
                Build.Set(lighting, "fog", description == "sea" || description == "cave");
                Build.Set(lighting, "fogColor", Color.gray);
                Build.Set(lighting, "fogDensity", 0.02f);
                mappings.Add(new EnvironmentManager.EpisodeEnvironmentMapping
                {
                    Description = description,
                    EnvironmentObject = environment,
                    LightingSettings = lighting,
                    PreviewImageObject = preview
                });
            }
            Build.Set(manager, "episodeEnvironmentMapping", mappings.ToArray());
            new GameObject("EnvironmentCamera").AddComponent<EnvironmentCamera>();
        }

        /// <summary>
        /// An environment scene: its root, the environment camera at child 0 of child 0 (where
        /// VRController looks for it), and the ground (Terrain layer) a VR reader moves on. The
        /// art is left out.
        /// </summary>
        private static void BuildEnvironment(string description)
        {
            var root = new GameObject(description + "-env");
            Build.Set(root.AddComponent<EnvironmentSceneRoot>(), "episodeDescription", description);
            GameObject view = Build.Child(root, "View");
            Build.Child(view, "Camera");
            GameObject ground = Build.Child(root, "Ground");
            ground.transform.position = new Vector3(0, -2, 0);
            ground.layer = LayerMask.NameToLayer("Terrain");
            ground.AddComponent<BoxCollider>().size = new Vector3(200, 0.2f, 200);
        }

        /// <summary>
        /// The Display/Book prefab: the page-turn emulator with its animator (the turn clips end in
        /// RightPageTurned and LeftPageTurned) and four page meshes on the BookDisplay layer.
        /// </summary>
        private static GameObject BookPrefab()
        {
            return EngineHost.Prefab("Book", root =>
            {
                var book = root.AddComponent<DisplayBook>();
                Build.Set(book, "m_Animator", root.AddComponent<Animator>());
                var emulator = Build.Add<PageTurnEmulator>(root, "PageTurnEmulator");
                var animator = emulator.GetComponent<Animator>();
                animator.AddTransition("TurnRightPageTrigger", "TurnRightPage", PageTurnSeconds, "RightPageTurned");
                animator.AddTransition("TurnLeftPageTrigger", "TurnLeftPage", PageTurnSeconds, "LeftPageTurned");
                Build.Set(book, "turnEmulator", emulator);
                Build.Set(book, "staticLeftPage", BookPage(root, "StaticLeftPage", Jalnolin.Framework.Page.Types.Left, true));
                Build.Set(book, "staticRightPage", BookPage(root, "StaticRightPage", Jalnolin.Framework.Page.Types.Right, true));
                Build.Set(book, "rotatingLeftPage", BookPage(root, "RotatingLeftPage", Jalnolin.Framework.Page.Types.Left, false));
                Build.Set(book, "rotatingRightPage", BookPage(root, "RotatingRightPage", Jalnolin.Framework.Page.Types.Right, false));
            });
        }

        private static DisplayPage BookPage(GameObject book, string name, Jalnolin.Framework.Page.Types type, bool hit)
        {
            var page = new GameObject(name).AddComponent<DisplayPage>();
            page.transform.SetParent(book.transform, false);
            page.transform.localPosition = new Vector3(type == Jalnolin.Framework.Page.Types.Left ? -0.5f : 0.5f, 0, 0);
            Build.Set(page, "pageType", type);
            var mesh = new GameObject("Mesh");
            mesh.transform.SetParent(page.transform, false);
            mesh.layer = LayerMask.NameToLayer("BookDisplay");
            Build.Set(page, "meshRenderer", mesh.AddComponent<Renderer>());
            // The turning pages lie on the static ones only while they turn; the reader clicks
            // the static pages.
            if (hit)
                mesh.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.01f);
            return page;
        }

        /// <summary>
        /// Rendering/Spread with its Element prefab, which holds the Image (with GifAnimator),
        /// Text and Video prefabs.
        /// </summary>
        private static GameObject SpreadPrefab()
        {
            // All on the layer the page cameras draw.
            int layer = LayerMask.NameToLayer("BookRender");
            GameObject image = EngineHost.Prefab("Image", p => { p.layer = layer; p.AddComponent<Jalnolin.Player.Rendering.Image>().gameObject.AddComponent<GifAnimator>(); });
            GameObject text = EngineHost.Prefab("Text", p => { p.layer = layer; p.AddComponent<Jalnolin.Player.Rendering.Text>(); });
            GameObject video = EngineHost.Prefab("Video", p => { p.layer = layer; p.AddComponent<Jalnolin.Player.Rendering.Video>(); });
            GameObject element = EngineHost.Prefab("Element", p =>
            {
                p.AddComponent<RectTransform>();
                p.layer = layer;
                var component = p.AddComponent<Element>();
                Build.Set(component, "imagePrefab", image);
                Build.Set(component, "textPrefab", text);
                Build.Set(component, "videoPrefab", video);
            });
            return EngineHost.Prefab("Spread", p =>
            {
                p.AddComponent<RectTransform>();
                Build.Set(p.AddComponent<Jalnolin.Player.Rendering.Spread>(), "elementPrefab", element);
            });
        }

        /// <summary>
        /// The VR module (added beside the login scene): the VRController with the hand prefabs
        /// (the pointer marker is each hand's child 0) and the recentring behaviour.
        /// </summary>
        private static void BuildVrModule()
        {
            var controller = new GameObject("VRController").AddComponent<VRController>();
            Build.Set(controller, "lefthandprefab", HandPrefab("LeftHand", OVRInput.Controller.LTouch));
            Build.Set(controller, "righthandprefab", HandPrefab("RightHand", OVRInput.Controller.RTouch));
            Build.Set(controller, "VRbooksize", 1f);
            Build.Set(controller, "grabRadius", 30f);
            Build.Set(controller, "grabMask", (LayerMask)(-1));
            new GameObject("OVRResetOrientation").AddComponent<OVRResetOrientation>();
        }

        private static GameObject HandPrefab(string name, OVRInput.Controller touch)
        {
            return EngineHost.Prefab(name, p =>
            {
                var marker = new GameObject("RaycastHitPoint");
                marker.transform.SetParent(p.transform, false);
                marker.AddComponent<Renderer>();
                var hand = p.AddComponent<HandController>();
                Build.Set(hand, "touchController", touch);
                Build.Set(hand, "raycastHitPoint", marker);
                Build.Set(hand, "ControlMethod", Control_Method.Raycast);
                Build.Set(hand, "grabRadius", 30f);
                Build.Set(hand, "grabMask", (LayerMask)(-1));
                Build.Set(hand, "terrainRaycastPointScale", 3f);
                Build.Set(hand, "interactableColor", new Color(0f, 1f, 0f, 1f));
                Build.Set(hand, "nonInteractableColor", Color.white);
            });
        }

        /// <summary>
        /// The standalone player's entry: AutoBookLoader with the book file as its TextAsset.
        /// </summary>
        private static void BuildPlayerStandalone()
        {
            var loader = new GameObject("AutoBookLoader").AddComponent<AutoBookLoader>();
            if (Settings.BookFile != null)
                Build.Set(loader, "jsonData", new TextAsset(File.ReadAllText(Settings.BookFile)));
        }
    }
}
