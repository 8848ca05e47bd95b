/*
 * Drives developer-only context-menu commands through the test host and checks what they change in
 * the scene, the log, files on disk and the server's data. Most tests get ready with
 * OpenCoverInEditor, which waits until the saver component holds book data, so any menu item that
 * reads the book runs only after loading has ended. Statuses reads back what the server stored for
 * an episode by turning an asynchronous REST call into a blocking one. Each test starts its own
 * host against the url inherited from ServerFixture and then polls with Wait, because most effects
 * land on later frames or after a server reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnolin.Authoring.Dbg;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Host;
using LanneTra.Utils.RestUtil;
using Stories.Framework.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Jalnolin.Tests
{
    /// <summary>
    /// The developer tools: [ContextMenu] items run through the host's
    /// "menu PATH ITEM" line, against the stand-in server on a copy of its sample data (user anna /
    /// moonfox, project 1 with the episodes Cover and In the forest).
    /// </summary>
    public class DevToolsTests : ServerFixture
    {
        /// <summary>
        /// Signs in, picks the project and its first episode (Cover), which opens in book-auth.
        /// </summary>
        private Host.Host OpenCoverInEditor()
        {
            // Authoring mode is needed so the chosen episode opens in the editor, where the Saving
            // object lives.
            Host.Host host = TestHost.Start(url, ApplicationMode.Authoring);
            host.SignIn();
            host.ChooseFirstProject();
            // A found Saving object is not enough, because commands that serialise the book need
            // its private bookData field to be filled, which Build.Get reads by name. The && keeps
            // GetComponent from running on null before the object exists.
            Wait(() => EngineHost.Find("Saving") != null && Build.Get(EngineHost.Find("Saving").GetComponent<Jalnolin.Authoring.Ui.BookSaver>(), "bookData") != null);
            return host;
        }

        /// <summary>
        /// The success callback fills the local list and any error fails the test at once. Wait
        /// polls until the list is non-null, so an empty list from the server still ends the wait.
        /// </summary>
        private static List<StatusResponse> Statuses(int episodeId)
        {
            List<StatusResponse> statuses = null;
            RestManager.GetStatuses(episodeId, x => statuses = x, e => Assert.Fail(e.Description));
            Wait(() => statuses != null);
            return statuses;
        }

        [Fact]
        public void ShowErrorShowsOneThenTwoAcrossASceneChange()
        {
            var host = TestHost.Start(url);
            // The expected message is how many times this command has run in the session: 1 here
            // and 2 after the scene change. That only holds if the dialog object and its count
            // survive the scene load.
            host.Input("menu DialoguesTest Show Error");
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("1", TestHost.Text("Persistent/ErrorDialog/message"));
            // The dialog is closed first so that the second Open check sees it reopened, not left
            // showing.
            host.Input("click Persistent/ErrorDialog/cancelButton");

            // The login scene replaces the boot scene's objects, but not this one.
            Wait(() => EngineHost.Find("Login/LoginScreen") != null);
            host.Input("menu DialoguesTest Show Error");
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("2", TestHost.Text("Persistent/ErrorDialog/message"));
        }

        [Fact]
        public void DumpBookDataLogsTheBookInMillimetresAndKeepsItInCanvasUnits()
        {
            var host = OpenCoverInEditor();
            // The live book is taken before the dump so that its first element's position can be
            // compared afterwards. Any in-place conversion by the dump would show up as a change
            // there.
            var book = (Book)Build.Get(EngineHost.Find("Managers").GetComponent<StateManager>(), "bookData");
            // X and Y are copied out as floats, so later changes to the element can't alter these
            // reference values.
            Vector2 position = new Vector2(book.Spreads[0].Pages[0].Elements[0].Position.X, book.Spreads[0].Pages[0].Elements[0].Position.Y);

            host.Input("menu Managers Dump Book Data");

            // The dump is taken as the last log line starting with a brace, so JSON logged earlier
            // doesn't match.
            Book dumped = BookSerializer.Deserialize(EngineHost.Log.Last(x => x.StartsWith("{")));
            Assert.Equal("The Fox and the Moon", dumped.Name);
            // The logged size is 200 mm, while the live book still holds 200 times
            // Config.MmToAuthoringCanvasUnits. The dump converts a copy, not the book itself.
            // Precision 3 allows for float rounding.
            Assert.Equal(200f, dumped.Size.X, 3);
            Assert.Equal(200 * Config.MmToAuthoringCanvasUnits, book.Size.X, 3);
            Assert.Equal(position.x, book.Spreads[0].Pages[0].Elements[0].Position.X, 3);
            Assert.Equal(position.y, book.Spreads[0].Pages[0].Elements[0].Position.Y, 3);
        }

        [Fact]
        public void SaveToFileWritesTheBookJsonToThePersistentFolder()
        {
            var host = OpenCoverInEditor();
            host.Input("menu Saving Save To File");

            // No Wait comes before this read, so the command must have written the file by the
            // time Input returns.
            Book saved = BookSerializer.Deserialize(File.ReadAllText(Path.Combine(Application.persistentDataPath, "book.json")));
            Assert.Equal("The Fox and the Moon", saved.Name);
            Assert.Equal(200f, saved.Size.X, 3);
        }

        [Fact]
        public void OverwriteStateSavesTheTextThenStateTxtAsStatusesOfTheEpisode()
        {
            var host = OpenCoverInEditor();
            // The inspector's fields, as the developer fills them.
            host.Input("set StateManipulator episodeId 2");
            host.Input("set StateManipulator state {\"Name\": \"typed\"}");
            host.Input("menu StateManipulator OverwriteState");
            // Waiting for the log line keeps the two saves in order, so the server receives the
            // typed text before the text from the file.
            Wait(() => EngineHost.Log.Contains("State overwritten"));

            // Clearing the state field makes the second run read state.txt from the persistent
            // folder instead.
            host.Input("set StateManipulator state");
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "state.txt"), "{\"Name\": \"from file\"}");
            host.Input("menu StateManipulator OverwriteState");
            // Contains would already be true from the first run, so the wait counts exact matches
            // until there are two.
            Wait(() => EngineHost.Log.Count(x => x == "State overwritten") == 2);

            // Episode 2's statuses come back in the order they were sent: the typed text, then the
            // file's text.
            Assert.Equal(new[] { "{\"Name\": \"typed\"}", "{\"Name\": \"from file\"}" }, Statuses(2).Select(x => x.Status));
        }

        [Fact]
        public void NextAndPreviousPageMoveTheRenderWindowOnly()
        {
            // Player mode renders spreads under BookRenderer instead of opening the editor.
            Host.Host host = TestHost.Start(url, ApplicationMode.Player);
            host.SignIn();
            host.ChooseFirstProject();
            // The project's two episodes merge into three spreads; the first two are rendered.
            Wait(() => EngineHost.Find("BookRenderer/Spread 2") != null);
            var adapter = EngineHost.Find("RenderDisplayAdapter").GetComponent<Jalnolin.Player.RenderDisplayAdapter>();
            // Lists which of spreads 1 to 3 exist right now; with only the first two rendered it
            // gives "1,2".
            Func<string> window = () => string.Join(",", new[] { 1, 2, 3 }.Where(i => EngineHost.Find("BookRenderer/Spread " + i) != null));
            Assert.Equal("1,2", window());

            // Trace: 1,2 at the start, then 1,2,3 after the first Next, then 2,3 after the second
            // Next as spread 1 is dropped, then 1,2,3 again after Previous.
            host.Input("menu BookRenderer Next Page");
            Assert.Equal("1,2,3", window());
            host.Input("menu BookRenderer Next Page");
            Assert.Equal("2,3", window());
            host.Input("menu BookRenderer Previous Page");
            Assert.Equal("1,2,3", window());
            // After two Next and one Previous the adapter is still at spread index 0, so these
            // menu items move only the render window, not the spread shown.
            Assert.Equal(0, adapter.CurrentSpreadIndex);
        }

        [Fact]
        public void CreateCsvWritesOneRowPerEpisodeAndANewFileEachRun()
        {
            var host = TestHost.Start(url, ApplicationMode.Authoring);
            host.SignIn();
            // The login scene holds the tool; its folder is in the Assets folder.
            string folder = Path.Combine(Application.dataPath, "CSV Analytics");
            // One expected row per episode of the sample project. Both runs must write exactly
            // these rows.
            var rows = new[] { "1,1,1,0,0,0,0,1,4,5,2.5,8,3.2", "2,1,1,1,0,0,0,0,3,3,1,3.6666667,3.6666667" };

            host.Input("menu EpisodeAnalyticsToCSV Create CSV");
            // The file appears on a later frame, so its existence is polled before it is read. The
            // first run uses suffix 0.
            Wait(() => File.Exists(Path.Combine(folder, "EpisodeAnalytics_0.csv")));
            Assert.Equal(rows, File.ReadAllLines(Path.Combine(folder, "EpisodeAnalytics_0.csv")));

            host.Input("menu EpisodeAnalyticsToCSV Create CSV");
            // The second run must take suffix 1 rather than overwrite the first file.
            Wait(() => File.Exists(Path.Combine(folder, "EpisodeAnalytics_1.csv")));
            Assert.Equal(rows, File.ReadAllLines(Path.Combine(folder, "EpisodeAnalytics_1.csv")));
        }
    }
}
