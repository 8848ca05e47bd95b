/*
 * Checks how the host loads scenes, which message-bus events it answers, how it toggles
 * fullscreen, and how its persistent error and yes/no dialogs behave. Tests post events on
 * MessageKitLite through GameObject extension methods. They advance the engine clock or frame
 * count through EngineHost so that frame-driven work can finish. A private Listener turns every
 * payload it receives into a tagged string, so one list records both the kind and the order of the
 * book, episode, zoom and scene-end messages. Observers added to MessageKitLite's static registry
 * are removed in a finally block so they can't hear posts from later tests.
 */
using System.Collections.Generic;
using Jalnolin.Common;
using Jalnolin.Framework;
using Prime31.MessageKitLite;
using Stories.Framework.Api;
using UnityEngine;
using Xunit;

namespace Jalnolin.Tests
{
    public class HostTests
    {
        /// <summary>
        /// One receiver per payload type. The prefix on each entry tells the four channels apart in
        /// the shared Heard list.
        /// </summary>
        private class Listener : IMessageReceiver<Book>, IMessageReceiver<Episode>, IMessageReceiver<float>, IMessageReceiver<string>
        {
            public readonly List<string> Heard = new List<string>();
            public void onMessageReceived(int messageType, Book payload) { Heard.Add("book " + payload.Name); }
            public void onMessageReceived(int messageType, Episode payload) { Heard.Add("episode " + payload.Id); }
            public void onMessageReceived(int messageType, float payload) { Heard.Add("zoom " + payload); }
            public void onMessageReceived(int messageType, string payload) { Heard.Add("ended " + payload); }
        }

        [Fact]
        public void StartLoadsLoginAfterTwoSecondsAndChangeSceneReplaysTheCachedState()
        {
            TestHost.Start();
            Assert.Contains("Start StateManager", EngineHost.Log);
            // Login must still be absent at 1.9 s; another 0.2 s takes the clock past 2 s, when it
            // appears.
            EngineHost.RunFor(1.9f);
            Assert.Null(EngineHost.Find("Login"));
            EngineHost.RunFor(0.2f);
            // The tree is wrapped in newlines so that Login matches only as a whole line.
            Assert.Contains("\nLogin\n", "\n" + Host.Host.Tree());

            EngineHost.RegisterScene("first", () => new GameObject("First"));
            EngineHost.RegisterScene("second", () => new GameObject("Second"));
            var poster = new GameObject("poster");
            // These posts happen before any listener is registered, yet the assert below expects
            // them again, so the host must cache and replay them after a scene change.
            poster.Post(Events.BookLoaded, new Book { Name = "Tale" });
            poster.Post(Events.EpisodeLoaded, new Episode { Id = 7 });
            poster.Post(Events.WorkspaceZoomed, 500f);
            var listener = new Listener();
            MessageKitLite<Book>.AddObserver((int)Events.BookLoaded, listener);
            MessageKitLite<Episode>.AddObserver((int)Events.EpisodeLoaded, listener);
            MessageKitLite<float>.AddObserver((int)Events.WorkspaceZoomed, listener);
            MessageKitLite<string>.AddObserver((int)Events.ChangeSceneEnded, listener);
            try
            {
                // ChangeScene carries the scene name and a callback that receives the cached book.
                // The expected order runs the callback first, then the replayed book, episode and
                // zoom events, and ChangeSceneEnded last.
                poster.Post<string, System.Action<Book>>(Events.ChangeScene, "first", book => listener.Heard.Add("callback " + book.Name));
                EngineHost.RunFrames(3);
                // ChangeScene replaces Login, whereas AddScene below keeps First loaded alongside
                // Second.
                Assert.Null(EngineHost.Find("Login"));
                Assert.NotNull(EngineHost.Find("First"));
                Assert.Equal(new[] { "callback Tale", "book Tale", "episode 7", "zoom 500", "ended first" }, listener.Heard);

                poster.Post(Events.AddScene, "second");
                EngineHost.RunFrames(3);
                Assert.NotNull(EngineHost.Find("First"));
                Assert.NotNull(EngineHost.Find("Second"));
            }
            finally
            {
                MessageKitLite<Book>.RemoveObserver((int)Events.BookLoaded, listener);
                MessageKitLite<Episode>.RemoveObserver((int)Events.EpisodeLoaded, listener);
                MessageKitLite<float>.RemoveObserver((int)Events.WorkspaceZoomed, listener);
                MessageKitLite<string>.RemoveObserver((int)Events.ChangeSceneEnded, listener);
            }
        }

        [Fact]
        public void FullscreenTogglesWithoutPayloadAndFollowsABool()
        {
            var host = TestHost.Start(createNew: true);
            // createNew takes the host straight to the book-creation menu. RunUntil returns false
            // once its limit of 10 passes, and the test then fails with "timed out".
            Assert.True(EngineHost.RunUntil(() => EngineHost.Find("AuthCreate/CreateBookMenu") != null, 10), "timed out");
            EngineHost.RunFrames(2);
            host.Input("click AuthCreate/CreateBookMenu/createBookButton");
            Assert.True(EngineHost.RunUntil(() => EngineHost.Find("BookAuth") != null, 10), "timed out");
            // The first line of the tree reports the screen mode. Carriage returns are stripped so
            // the check works with either line ending.
            Assert.StartsWith("(screen: window)\n", Host.Host.Tree().Replace("\r", ""));
            host.Input("click BookAuth/UI/MenuBar/fullscreenButton");
            Assert.StartsWith("(screen: full screen)\n", Host.Host.Tree().Replace("\r", ""));
            // A click with no payload flips the mode each time, so the second click returns to
            // windowed.
            host.Input("click BookAuth/UI/MenuBar/fullscreenButton");
            Assert.False(Screen.fullScreen);
            // A bool payload sets the mode instead of flipping it, so two posts of true leave
            // fullscreen on.
            MessageKitLite<bool>.Post((int)Events.ToggleFullscreen, true);
            MessageKitLite<bool>.Post((int)Events.ToggleFullscreen, true);
            Assert.True(Screen.fullScreen);
        }

        [Fact]
        public void ErrorDialogShowsTheTextAndDismissalRunsTheCallback()
        {
            var host = TestHost.Start();
            var poster = new GameObject("poster");
            int dismissed = 0;
            poster.ShowErrorDialog("Something broke", () => dismissed++);
            // The error dialog is checked after one frame, while the yes/no dialog below is
            // checked straight after the call.
            EngineHost.Frame();
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("Something broke", TestHost.Text("Persistent/ErrorDialog/message"));

            host.Input("click Persistent/ErrorDialog/cancelButton");
            Assert.False(TestHost.Open("Persistent/ErrorDialog"));
            // The count must be exactly 1, so the callback runs once per dismissal.
            Assert.Equal(1, dismissed);
        }

        [Fact]
        public void YesNoDialogRunsTheChosenButtonsCallback()
        {
            var host = TestHost.Start();
            var poster = new GameObject("poster");
            string chosen = null;
            // The first callback belongs to okButton and the second to cancelButton, as the clicks
            // below show.
            poster.ShowYesNoDialog("Quit?", () => chosen = "yes", () => chosen = "no");
            Assert.True(TestHost.Open("Persistent/AlertDialog"));
            host.Input("click Persistent/AlertDialog/cancelButton");
            Assert.Equal("no", chosen);
            Assert.False(TestHost.Open("Persistent/AlertDialog"));

            // The dialog can be shown again once it is closed, and the new choice overwrites
            // chosen.
            poster.ShowYesNoDialog("Quit?", () => chosen = "yes", () => chosen = "no");
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.Equal("yes", chosen);
        }
    }
}
