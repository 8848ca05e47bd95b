/*
 * Exercises the book reader from startup to exit. Each test builds or loads a book, drives the
 * host into the reader and then feeds it scripted input: clicks, waits, mouse axes, controller
 * poses and buttons. It then checks spread indices, active objects, log lines and opened URLs.
 * FiveSpreads builds the shared book, and Open runs the reader's startup sequence and returns the
 * adapter whose CurrentSpreadIndex the tests read. PageTurnCounter and SceneWatcher observe
 * message-bus events so that turns and posted scene or room names can be counted, and the tests
 * dispose them to remove their observers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using Jalnolin.Host;
using Jalnolin.Player;
using Jalnolin.Player.VR.Controller;
using LanneTra.Utils.RestUtil;
using Prime31.MessageKitLite;
using Stories.Framework.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Animation = Jalnolin.Framework.Animation;
using FontStyle = Jalnolin.Framework.FontStyle;
using Object = UnityEngine.Object;
using Image = Jalnolin.Framework.Elements.Image;
using Keyframe = Jalnolin.Framework.Keyframe;
using Text = Jalnolin.Framework.Elements.Text;

namespace Jalnolin.Tests
{
    /// <summary>
    /// The reader: a book of five spreads (200 mm pages, sample assets of the stand-in
    /// server) read in book-player as a merged project reaches it, in VR, standalone, and back to
    /// the menu.
    /// </summary>
    public class PlayerTests : ServerFixture
    {
        /// <summary>
        /// Each non-cover page's text links to this value with its spread index appended, so spread
        /// 1's texts link to Link + "1", which the VR test expects after pointing at that page.
        /// </summary>
        private const string Link = "https://example.org/fox";
        /// <summary>
        /// Set by Open or by a test's own TestHost.Start call; every host.Input call goes through
        /// it, so one of those must run first.
        /// </summary>
        private Host.Host host;

        /// <summary>
        /// Sets the given position and a fixed 40 by 40 size, then returns the same instance so
        /// elements can be built inline inside collection initializers.
        /// </summary>
        private static T Element<T>(float x, float y, T element) where T : Jalnolin.Framework.Elements.Element
        {
            element.Position = new Float2(x, y);
            element.Size = new Float2(40, 40);
            return element;
        }

        /// <summary>
        /// Five spreads: a front cover, three normal spreads, a back cover. The cover's right page
        /// holds a picture with a sound, an animated text, a linked picture, a video and an
        /// autoplay video; every other page a linked text in its middle.
        /// </summary>
        private static Book FiveSpreads(params string[] rooms)
        {
            var book = new Book { Name = "Five", DataVersion = Book.LatestDataVersion, Size = new Float2(200, 200) };
            book.Settings.Font = new FontStyle();
            book.Settings.Background = BackgroundSettings.Default;
            // Covers and normals are added in the order front, three normal, back, so indices 0 to
            // 4 line up with the five entries of rooms.
            book.Spreads.Add(Spread.CreateFrontCover());
            for (int i = 0; i < 3; i++)
                book.Spreads.Add(Spread.CreateNormal());
            book.Spreads.Add(Spread.CreateBackCover());
            // rooms needs at least five entries or rooms[i] throws; a null entry leaves that
            // spread without a room. The i > 0 check keeps the front cover's pages free of the
            // linked text.
            for (int i = 0; i < 5; i++)
            {
                book.Spreads[i].ThreeDRoom = rooms[i];
                foreach (Page page in book.Spreads[i].Pages)
                    if (i > 0)
                        page.Elements.Add(Element(0, 0, new Text { DisplayedText = "page", Link = Link + i }));
            }
            // The cover playlist starts with one wind; the page-turn test adds four more to make
            // five.
            book.Spreads[0].Playlist.Add("wind");
            var animation = new Animation();
            // A single 0.5 s keyframe; the clicked-elements test samples at 0.25 s (mid-move) and
            // again at 0.75 s (after it ends).
            animation.Keyframes.Add(new Keyframe { Position = new Float2(70, 50), Size = new Float2(40, 40), Duration = 0.5f });
            // The clicked-elements test reads the rendered elements back as elements[0] to
            // elements[4] and expects them in this order: sound image, animated text, linked
            // image, video, autoplay video.
            book.Spreads[0].RightPage.Elements.AddRange(new Jalnolin.Framework.Elements.Element[]
            {
                Element(-50, 50, new Image { Source = "moon", Sound = "wind" }),
                Element(50, 50, new Text { DisplayedText = "fox", Animation = animation }),
                Element(-50, -50, new Image { Source = "moon", Link = Link }),
                Element(50, -50, new Video { Id = 4 }),
                Element(0, 0, new Video { Id = 4, Autoplay = true }),
            });
            // ZIndex equals the list index, so the autoplay video added last at (0, 0) stacks
            // above the others. Both videos use Id 4, the one video Open adds to the library.
            for (int i = 0; i < 5; i++)
                book.Spreads[0].RightPage.Elements[i].ZIndex = i;
            return book;
        }

        /// <summary>
        /// As a merged project reaches the reader (BookMerger): the login scene is up, the reader
        /// signs in, the cover episode's assets and the video reach the libraries, the book is converted for the
        /// player, then BookLoaded and book-player, at the session's stored spread.
        /// </summary>
        private RenderDisplayAdapter Open(Book book, bool vr = false, int spread = 0)
        {
            // The host starts in player mode and goes first, because every later step posts to it.
            host = TestHost.Start(url, ApplicationMode.Player);
            // The stored spread has to be set before the reader opens, since the reader starts at
            // this index; the stored-spread test passes 4.
            LoginCredentials.Spread = spread;
            // Lets the boot scene run past its timed switch to login, so the steps below happen
            // after it.
            EngineHost.RunFor(2.1f);
            if (vr)
                MessageKitLite<string>.Post((int)Events.AddScene, Scenes.VrPlayerModule);
            // Call waits for the callback; sign-in must finish before the episode fetch, which
            // needs the token.
            Call<string>((ok, fail) => RestManager.GetAccessToken("anna", "moonfox", () => ok("in"), fail));
            // The episode is fetched and then posted as EpisodeLoaded, and the test waits below
            // for the image, audio and GIF libraries to report initialized.
            MessageKitLite<Episode>.Post((int)Events.EpisodeLoaded, Call<Episode>((ok, fail) => RestManager.GetEpisode(1, ok, fail)));
            // The video is registered separately under episode 2; the wait below does not include
            // the video library.
            VideoLibrary.Instance.AddAssets(2, new List<int> { 4 });
            Assert.True(EngineHost.RunUntil(() => AudioLibrary.Instance.IsInitialized && ImageLibrary.Instance.IsInitialized && GifLibrary.Instance.IsInitialized, 10));
            // Converts the book for the player; it is passed by ref, so the book posted next is
            // whatever the manipulator leaves in the variable.
            new PlayerBookDataManipulator().OnAfterDeserialization(ref book);
            // BookLoaded is posted before the scene change so the reader finds the book when it
            // opens.
            MessageKitLite<Book>.Post((int)Events.BookLoaded, book);
            MessageKitLite<string>.Post((int)Events.ChangeScene, Scenes.BookPlayer);
            // Waits up to 10 s for a displayed book to exist, then returns the adapter that tracks
            // the current spread.
            Assert.True(EngineHost.RunUntil(() => Object.FindObjectsOfType<Jalnolin.Player.Display.Book>().Length > 0, 10));
            return EngineHost.Find("RenderDisplayAdapter").GetComponent<RenderDisplayAdapter>();
        }

        /// <summary>
        /// Returns false for a missing object as well as an inactive one, so a !Active check passes
        /// in both cases.
        /// </summary>
        private static bool Active(string path)
        {
            GameObject go = EngineHost.Find(path);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>
        /// Returns every player under the manager, playing or not; tests pick among them by
        /// IsPlaying.
        /// </summary>
        private static UniversalMediaPlayer[] Players()
        {
            return EngineHost.Find("MediaPlayerManager").transform.GetComponentsInChildren<UniversalMediaPlayer>();
        }

        [Fact]
        public void ReadABookTurnsItsPagesAndFollowsTheRooms()
        {
            // The cover episode holds the GIF fox too, shown on spread 1; the cover's playlist
            // plays the wind five times, the next spread's twice.
            File.WriteAllText(Path.Combine(data, "episodes.json"), "[{\"Id\": 1, \"Title\": \"Cover\", \"State\": \"cover\", \"Assets\": [1, 2, 3]}]");
            // Index 2 gets no room, which exercises the fallback asserted at the end.
            Book book = FiveSpreads("forest", "sea", null, "sea", "cave");
            book.Spreads[1].LeftPage.Elements.Add(Element(0, 0, new Image { Id = 2, IsGif = true }));
            // With the one wind already there, spread 0 plays five winds and spread 1 plays two.
            book.Spreads[0].Playlist.AddRange(new[] { "wind", "wind", "wind", "wind" });
            book.Spreads[1].Playlist.AddRange(new[] { "wind", "wind" });
            var adapter = Open(book);
            int turned = 0;
            // Both observers are created after Open, so nothing posted during startup is counted,
            // including the cover's own room.
            var counter = new PageTurnCounter(() => turned++);
            var rooms = new List<string>();
            var roomWatcher = new SceneWatcher(rooms.Add, Events.Change3DRoom);

            // Renderer objects are named from 1, so "Spread 1" is index 0. Only the current and
            // the next spread are built at the start.
            Assert.NotNull(EngineHost.Find("BookRenderer/Spread 1"));
            Assert.NotNull(EngineHost.Find("BookRenderer/Spread 2"));
            Assert.Null(EngineHost.Find("BookRenderer/Spread 3"));
            // All five elements are on the cover's right page, because its left page received
            // none.
            Assert.Equal(5, EngineHost.Find("BookRenderer/Spread 1").transform.GetComponentsInChildren<Jalnolin.Player.Rendering.Element>().Length);
            Assert.False(EngineHost.Find("RenderDisplayAdapter/Book: Five/StaticLeftPage/Mesh").GetComponent<Renderer>().enabled);
            // One wind at a time, one after the other.
            Assert.True(EngineHost.RunUntil(() => EngineHost.Log.Any(l => l.StartsWith("playing sound: 2 out of 5")), 10));
            Assert.Single(EngineHost.Log, l => l.StartsWith("playing sound: 1 out of 5"));
            Assert.True(Active("Environments/forest") && !Active("Environments/sea"));
            Assert.Equal("forest-sky", RenderSettings.skybox.name);
            Assert.False(Active("PlayerUi/PreviousPageButton"));

            // The turn ends between the cover's fourth and last wind: the next spread's two winds
            // then play, one after the other.
            host.Input("wait 0.25");
            // The second click lands while the turn is still running and does not add a turn: the
            // index is still 0, and turned ends at 1.
            host.Input("click PlayerUi/NextPageButton");
            host.Input("click PlayerUi/NextPageButton");
            Assert.Equal(0, adapter.CurrentSpreadIndex);
            host.Input("wait " + (Scenes.PageTurnSeconds + 0.1f));
            Assert.Equal(1, adapter.CurrentSpreadIndex);
            Assert.Equal(1, turned);
            // The next spread's playlist has started, with only its first wind so far.
            Assert.Contains(EngineHost.Log, l => l.StartsWith("playing sound: 1 out of 2"));
            Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("playing sound: 2 out of 2"));
            // Once loaded, the GIF's two frames take turns.
            var gif = EngineHost.Find("BookRenderer/Spread 2").transform.GetComponentInChildren<Jalnolin.Player.Rendering.GifAnimator>().GetComponent<UnityEngine.UI.Image>();
            Sprite placeholder = gif.sprite;
            Assert.True(EngineHost.RunUntil(() => gif.sprite != placeholder, 10));
            var frames = new HashSet<Sprite>();
            // Samples 60 frames; exactly two distinct sprites means both GIF frames were shown in
            // turn.
            for (int i = 0; i < 60; i++, EngineHost.Frame())
                frames.Add(gif.sprite);
            Assert.Equal(2, frames.Count);
            Assert.Single(EngineHost.Log, l => l.StartsWith("playing sound: 2 out of 2"));
            // After turning to index 1, the following spread (index 2, "Spread 3") is built ahead.
            Assert.NotNull(EngineHost.Find("BookRenderer/Spread 3"));
            Assert.True(Active("Environments/sea") && !Active("Environments/forest"));
            Assert.True(RenderSettings.fog);
            Assert.True(Active("PlayerUi/PreviousPageButton"));

            // Three quick clicks give one turn (turned goes to 2, index 2); the loop then adds two
            // (turned 4, index 4), and Previous makes 5.
            for (int i = 0; i < 3; i++)
                host.Input("click PlayerUi/NextPageButton");
            host.Input("wait " + (Scenes.PageTurnSeconds + 0.1f));
            for (int i = 0; i < 2; i++)
            {
                host.Input("click PlayerUi/NextPageButton");
                host.Input("wait " + (Scenes.PageTurnSeconds + 0.1f));
            }
            Assert.Equal(4, adapter.CurrentSpreadIndex);
            Assert.False(Active("PlayerUi/NextPageButton"));
            Assert.True(Active("Environments/cave"));

            host.Input("click PlayerUi/PreviousPageButton");
            host.Input("wait " + (Scenes.PageTurnSeconds + 0.1f));
            Assert.Equal(3, adapter.CurrentSpreadIndex);
            Assert.Equal(5, turned);
            Assert.True(Active("PlayerUi/NextPageButton"));
            // A spread without a room gets the fallback room, and the room after it is posted again.
            Assert.Equal(new[] { "sea", "enviroment", "sea", "cave", "sea" }, rooms);
            counter.Dispose();
            roomWatcher.Dispose();
        }

        [Fact]
        public void AfterTheIntroARightDragTurnsTheCameraWhichEasesBackOnRelease()
        {
            Open(FiveSpreads("forest", "forest", "forest", "forest", "forest"));
            Transform camera = Camera.main.transform;
            // During the intro the mouse does not move the camera.
            host.Input("hold Mouse1");
            host.Input("axis Mouse X 30");
            Assert.Equal(0f, camera.forward.x, 3);
            host.Input("release Mouse1");

            host.Input("wait " + Scenes.CameraIntroSeconds);
            host.Input("hold Mouse1");
            host.Input("axis Mouse X 30");
            host.Input("axis Mouse Y 10");
            // From the middle of the box 0.3 of its width right and 0.1 of its height up, 1.5 ahead.
            Vector3 look = new Vector3(0.6f, 0.1f, 1.5f).normalized;
            Assert.Equal(look.x, camera.forward.x, 3);
            Assert.Equal(look.y, camera.forward.y, 3);
            host.Input("release Mouse1");
            // Two seconds after release, both components are back to 0.
            host.Input("wait 2");
            Assert.Equal(0f, camera.forward.x, 3);
            Assert.Equal(0f, camera.forward.y, 3);
        }

        [Fact]
        public void ClickedElementsPlayTheirSoundAnimationLinkAndVideo()
        {
            // The text's keyframe loops the wind while it moves.
            Book book = FiveSpreads("forest", "forest", "forest", "forest", "forest");
            // Gives the text's only keyframe a looping sound (asset 3), played on a child
            // AnimationAudioSource while the text moves.
            book.Spreads[0].RightPage.Elements[1].Animation.Keyframes[0].Sound = new Keyframe.SoundSettings { Id = 3, Loop = true };
            Open(book);
            var elements = EngineHost.Find("BookRenderer/Spread 1").transform.GetComponentsInChildren<Jalnolin.Player.Rendering.Element>();
            AudioSource sound = elements[0].GetComponent<AudioSource>();
            // The sound clip loads asynchronously, so the test waits for it before clicking.
            Assert.True(EngineHost.RunUntil(() => sound.clip != null, 10));
            // Exactly one player is playing before any click, and Single fails otherwise; that one
            // is the autoplay video.
            UniversalMediaPlayer autoplay = Players().Single(p => p.IsPlaying);

            host.Input("click " + TestHost.PathOf(elements[0]));
            Assert.True(sound.isPlaying);

            var text = (RectTransform)elements[1].transform;
            float start = text.anchoredPosition.x;
            host.Input("click " + TestHost.PathOf(elements[1]));
            EngineHost.RunFor(0.25f);
            // Halfway through the 0.5 s keyframe, the x position has to lie strictly between the
            // start and the end.
            Assert.InRange(text.anchoredPosition.x, start + 1, start + 199);
            EngineHost.RunFor(0.5f);
            // After 0.75 s in total the move is over, and x sits 200 anchored units from the
            // start, within 1.
            Assert.Equal(start + 200, text.anchoredPosition.x, 1);

            host.Input("click " + TestHost.PathOf(elements[2]));
            Assert.Contains(Link, EngineHost.OpenedUrls);

            host.Input("click " + TestHost.PathOf(elements[3]));
            // Clicking the other video starts a second player, distinct from the autoplay one,
            // streaming from the library path plus "/stream".
            UniversalMediaPlayer video = Players().Single(p => p.IsPlaying && p != autoplay);
            Assert.Equal(VideoLibrary.Instance.GetPath(4) + "/stream", video.Path);

            // Clicking the autoplay video keeps it playing, and opens no URL: only the linked
            // image's one remains.
            host.Input("click " + TestHost.PathOf(elements[4]));
            Assert.True(autoplay.IsPlaying);
            Assert.Single(EngineHost.OpenedUrls);

            // Turning the page stops the looping wind.
            AudioSource loop = EngineHost.Find(TestHost.PathOf(elements[1]) + "/AnimationAudioSource").GetComponent<AudioSource>();
            Assert.True(loop.isPlaying);
            host.Input("click PlayerUi/NextPageButton");
            Assert.False(loop.isPlaying);
        }

        [Fact]
        public void ABookOpensAtTheStoredSpreadWithItsPlaylistAndBackground()
        {
            // The back cover's page holds no element, only a picture for background, and the
            // spread a playlist.
            Book book = FiveSpreads("forest", "forest", "forest", "forest", "forest");
            // Only spread 4 keeps a playlist, so the one "1 out of 1" wind can only come from it.
            book.Spreads[0].Playlist.Clear();
            book.Spreads[4].Playlist.Add("wind");
            book.Spreads[4].LeftPage.Elements.Clear();
            // The background image goes on spread 4's now-empty left page.
            book.Spreads[4].LeftPage.Settings = new PageSettings { Background = new BackgroundSettings { Image = "moon", ImageId = -1 } };
            var adapter = Open(book, spread: 4);

            Assert.Equal(4, adapter.CurrentSpreadIndex);
            Assert.True(EngineHost.RunUntil(() => EngineHost.Log.Any(l => l.StartsWith("playing sound: 1 out of 1")), 10));
            // "Spread 5" is index 4; a non-null sprite shows the background image was loaded.
            Assert.NotNull(EngineHost.Find("BookRenderer/Spread 5/leftPageBackground").GetComponent<UnityEngine.UI.Image>().sprite);
            Assert.False(Active("PlayerUi/NextPageButton"));
            host.Input("click PlayerUi/PreviousPageButton");
            host.Input("wait " + (Scenes.PageTurnSeconds + 0.1f));
            Assert.Equal(3, adapter.CurrentSpreadIndex);
            // No exception is logged through opening at the last spread and turning back.
            Assert.DoesNotContain(EngineHost.Log, x => x.StartsWith("Exception:"));
        }

        [Fact]
        public void VrHandsCarryTheBookTurnPagesInteractAndMove()
        {
            var adapter = Open(FiveSpreads("forest", "forest", "forest", "forest", "forest"), vr: true);
            Transform rig = Camera.main.transform.parent;
            // Posing the left controller makes the book a child of the left hand, and the hand a
            // child of the rig.
            host.Input("pose LTouch 0 0 1");
            Assert.Same(VRController.instance.LeftHand, Object.FindObjectsOfType<Jalnolin.Player.Display.Book>()[0].transform.parent);
            Assert.Same(rig, VRController.instance.LeftHand.parent);

            // A full positive left joystick X turns one spread forward.
            host.Input("axis LHandJoystickX 1");
            host.Input("wait " + (Scenes.PageTurnSeconds + 0.1f));
            Assert.Equal(1, adapter.CurrentSpreadIndex);

            // The right hand points at the middle of the right page, where spread 1's text links.
            host.Input("pose RTouch 0.5 0 0");
            host.Input("button A down");
            host.Input("button A up");
            Assert.Contains(Link + 1, EngineHost.OpenedUrls);

            // Takes the next-page button into rig space and places the right hand 5 units back
            // along z, so its pointer meets the button.
            Vector3 next = rig.InverseTransformPoint(EngineHost.Find("PlayerUi/NextPageButton").transform.position) - new Vector3(0, 0, 5);
            // Invariant formatting writes the decimals with a period, whatever culture the test
            // runs under, so the input parser reads them.
            host.Input(FormattableString.Invariant($"pose RTouch {next.x} {next.y} {next.z}"));
            host.Input("button A down");
            host.Input("button A up");
            host.Input("wait " + (Scenes.PageTurnSeconds + 0.1f));
            Assert.Equal(2, adapter.CurrentSpreadIndex);

            // Pointing at the ground, then back at the book, B does not move the rig.
            host.Input("pose RTouch 3 0 3 90 0 0");
            host.Input("pose RTouch 0.5 0 0");
            host.Input("button B down");
            host.Input("button B up");
            Assert.Equal(Vector3.zero, rig.position);
            // Pointing down at the ground, B moves the rig there.
            host.Input("pose RTouch 3 0 3 90 0 0");
            host.Input("button B down");
            host.Input("button B up");
            Assert.Equal(3f, rig.position.x, 2);
            // The rig lands at the pointed x and z, with y at -0.4.
            Assert.Equal(-0.4f, rig.position.y, 2);
            Assert.Equal(3f, rig.position.z, 2);
        }

        [Fact]
        public void StandaloneBookFileOpensInPlayerMainAndAnInvalidOneShowsTheError()
        {
            string file = Path.Combine(data, "book.json");
            // Writes a serialized five-spread book as the standalone file before start.
            File.WriteAllText(file, BookSerializer.Serialize(FiveSpreads("forest", "sea", "sea", "cave", "cave")));
            host = TestHost.Start(url, ApplicationMode.Player, bookFile: file);
            Assert.True(EngineHost.RunUntil(() => EngineHost.Find("RenderDisplayAdapter/Book: Five") != null, 10));

            // A book with no spreads replaces the file, and reloading the standalone scene on top
            // of it must raise the error dialog.
            File.WriteAllText(file, "{\"Name\": \"Empty\", \"Spreads\": []}");
            SceneManager.LoadScene(Scenes.PlayerStandalone, LoadSceneMode.Additive);
            EngineHost.RunFor(0.1f);
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
        }

        [Fact]
        public void TheStandaloneReaderTurnsToASpreadWithAVideoNoEpisodeLists()
        {
            // Opens the sample book file of episode 2 directly, without signing in or loading
            // episodes.
            host = TestHost.Start(url, ApplicationMode.Player, bookFile: Path.Combine(data, "books", "2.json"));
            Assert.True(EngineHost.RunUntil(() => EngineHost.Find("RenderDisplayAdapter/Book: In the forest") != null, 10));
            var adapter = EngineHost.Find("RenderDisplayAdapter").GetComponent<RenderDisplayAdapter>();
            int turned = 0;
            // Each turn, forward or back, posts PageTurned once, so turned goes to 1 and then 2.
            var counter = new PageTurnCounter(() => turned++);

            // Spread 1 holds an autoplay video.
            host.Input("click PlayerUi/NextPageButton");
            host.Input("wait " + (Scenes.PageTurnSeconds + 0.1f));
            Assert.Equal(1, adapter.CurrentSpreadIndex);
            Assert.Equal(1, turned);
            host.Input("click PlayerUi/PreviousPageButton");
            host.Input("wait " + (Scenes.PageTurnSeconds + 0.1f));
            Assert.Equal(0, adapter.CurrentSpreadIndex);
            Assert.Equal(2, turned);
            counter.Dispose();
        }

        [Fact]
        public void EscInTheReaderOfPlayerModeDoesNothing()
        {
            Open(FiveSpreads("forest", "forest", "forest", "forest", "forest"));
            string scene = null;
            // Records any scene name posted through ChangeScene; it stays null unless something is
            // posted.
            var watcher = new SceneWatcher(s => scene = s);
            host.Input("key Escape");
            // Three frames give Escape time to be handled before the check.
            EngineHost.RunFrames(3);
            watcher.Dispose();
            Assert.Null(scene);
            Assert.DoesNotContain(EngineHost.Log, x => x.StartsWith("Exception:"));
            Assert.NotNull(EngineHost.Find("PlayerUi"));
        }

        [Fact]
        public void ReturnToMenuAsksAndYesOpensLoginWithTheProjectCleared()
        {
            Open(FiveSpreads("forest", "forest", "forest", "forest", "forest"));
            // Sets a project id so the later reset to -1 can be seen.
            LoginCredentials.ProjectID = 1;
            string scene = null;
            var watcher = new SceneWatcher(s => scene = s);

            // The question gives no No action, so the dialog offers Yes only.
            host.Input("click PlayerUi/ReturnToMenuButton");
            Assert.True(TestHost.Open("Persistent/AlertDialog"));
            Assert.Equal("Return to the menu?", TestHost.Text("Persistent/AlertDialog/message"));
            Assert.True(EngineHost.Find("Persistent/AlertDialog/okButton").activeInHierarchy);
            Assert.False(EngineHost.Find("Persistent/AlertDialog/cancelButton").activeInHierarchy);
            Assert.Equal(1, LoginCredentials.ProjectID);
            Assert.Null(scene);

            // OK clears the project id to -1 and posts the login scene.
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.Equal(-1, LoginCredentials.ProjectID);
            Assert.Equal("login", scene);
            watcher.Dispose();
        }

        /// <summary>
        /// Observes the payload-less PageTurned message and runs the callback once per post;
        /// Dispose removes the observer from the same message.
        /// </summary>
        private class PageTurnCounter : IMessageReceiver, IDisposable
        {
            private readonly Action turned;

            public PageTurnCounter(Action turned)
            {
                this.turned = turned;
                MessageKitLite.AddObserver((int)Events.PageTurned, this);
            }

            public void onMessageReceived(int messageType)
            {
                turned();
            }

            public void Dispose()
            {
                MessageKitLite.RemoveObserver((int)Events.PageTurned, this);
            }
        }

        /// <summary>
        /// Observes a string message, ChangeScene by default or Change3DRoom when given, and passes
        /// each payload on. The message is stored so Dispose unregisters the same one.
        /// </summary>
        private class SceneWatcher : IMessageReceiver<string>, IDisposable
        {
            private readonly Action<string> changed;
            private readonly Events message;

            public SceneWatcher(Action<string> changed, Events message = Events.ChangeScene)
            {
                this.changed = changed;
                this.message = message;
                MessageKitLite<string>.AddObserver((int)message, this);
            }

            public void onMessageReceived(int messageType, string payload)
            {
                changed(payload);
            }

            public void Dispose()
            {
                MessageKitLite<string>.RemoveObserver((int)message, this);
            }
        }
    }
}
