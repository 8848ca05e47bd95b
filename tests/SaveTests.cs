/*
 * Drives the authoring editor through save, save-as, autosave, load, the new-book editor, preview,
 * analytics and tooltips. It checks dialog texts and chooser entries in the UI, and reads back the
 * statuses file and the episode's book file from the server's data folder as JSON. The constructor
 * rewrites projects.json so sign-in opens the single-episode project, and Start signs in and waits
 * for the editor. Statuses rereads the saved statuses with retries, and Cached reads the editor's
 * bookData through Build.Get so sizes can be compared in canvas or player units. WriteStatuses
 * seeds two saved statuses for the load tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UiElement = Jalnolin.Authoring.Ui.Element;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Jalnolin.Tests
{
    /// <summary>
    /// Saving, loading, autosave, statistics, preview and back, tooltips and usage events in
    /// book-auth, on episode 2 "In the forest" of the stand-in server's sample data, opened
    /// through login as user anna.
    /// </summary>
    public class SaveTests : ServerFixture
    {
        /// <summary>
        /// Chooser path given to TestHost.Entries and host.Choose; Choose takes 1-based row
        /// numbers.
        /// </summary>
        private const string StatusChooser = "BookAuth/UI/StatusChooserDialog";
        private const string Files = "Persistent/LoadDialog";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from this one-episode
        /// project.
        /// </summary>
        public SaveTests()
        {
            // The project holds the forest only, so login opens it at once.
            File.WriteAllText(Path.Combine(data, "projects.json"), "[{\"Id\": 1, \"Title\": \"The Fox and the Moon\", \"Cover\": 1, \"Episodes\": [2]}]");
        }

        /// <summary>
        /// Signs in, picks the first project and waits for BookAuth, then lets two frames pass
        /// before returning the host.
        /// </summary>
        private Host.Host Start()
        {
            Host.Host host = TestHost.Start(url, ApplicationMode.Authoring);
            host.SignIn();
            host.ChooseFirstProject();
            Wait(() => EngineHost.Find("BookAuth") != null);
            EngineHost.RunFrames(2);
            return host;
        }

        /// <summary>
        /// The statuses the server holds for episode 2, oldest first.
        /// </summary>
        private List<JObject> Statuses()
        {
            string file = Path.Combine(data, "statuses", "2.json");
            // A missing file yields an empty list. A parse failure retries up to 50 times with 20
            // ms sleeps, about one second; on the 51st failure the filter is false and the
            // exception propagates.
            for (int i = 0; ; i++)
            {
                try
                {
                    return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).Cast<JObject>().ToList() : new List<JObject>();
                }
                catch (Exception) when (i < 50)
                {
                    // The server is writing it.
                    System.Threading.Thread.Sleep(20);
                }
            }
        }

        private static Book Cached()
        {
            // Reads the StateManager's bookData member by name, so the test sees the book exactly
            // as the editor holds it.
            return (Book)Build.Get(EngineHost.Find("Managers").GetComponent<StateManager>(), "bookData");
        }

        [Fact]
        public void SaveAsSaveAndAutosaveReachTheServerInStoredUnits()
        {
            var host = Start();
            host.Menu("Edit", "saveAsButton");
            host.Input("type Persistent/InputDialog/inputField Moon draft");
            host.Input("click Persistent/InputDialog/okButton");
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("The book was saved.", TestHost.Text("Persistent/ErrorDialog/message"));
            // Single requires exactly one status after Save As.
            JObject saved = Statuses().Single();
            Assert.Equal("Moon draft", (string)saved["Name"]);
            // Status holds the book as a JSON string, so it is parsed again; its size is stored as
            // 200, not in canvas units.
            Assert.Equal(200f, (float)JObject.Parse((string)saved["Status"])["Size"]["X"]);
            // The workspace's book is back in canvas units.
            Assert.Equal(200 * Config.MmToAuthoringCanvasUnits, Cached().Size.X, 3);
            host.Input("click Persistent/ErrorDialog/cancelButton");

            // Save: no name asked, one plain save, which also becomes the episode's book.
            EngineHost.RunFor(3f);
            host.Menu("Edit", "saveButton");
            Assert.False(TestHost.Open("Persistent/InputDialog"));
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            // A plain save adds a second status with a null name.
            Assert.Equal(new[] { "Moon draft", null }, Statuses().Select(x => (string)x["Name"]));
            // The latest status's text equals books/2.json character for character.
            Assert.Equal((string)Statuses()[1]["Status"], File.ReadAllText(Path.Combine(data, "books", "2.json")));
            host.Input("click Persistent/ErrorDialog/cancelButton");

            // Each save restarted the autosave: one comes a full interval after the last.
            EngineHost.RunFor(Config.AutosaveFrequency - 0.5f);
            Assert.Equal(2, Statuses().Count);
            EngineHost.RunFor(0.6f);
            Wait(() => Statuses().Count == 3);
            Assert.Equal("autosave", (string)Statuses()[2]["Name"]);
            Assert.Equal(200f, (float)JObject.Parse((string)Statuses()[2]["Status"])["Size"]["X"]);
            // It saves silently.
            EngineHost.RunFor(0.5f);
            Assert.False(TestHost.Open("Persistent/ErrorDialog"));

            // The episode is gone from the server: the next autosave shows the server's message.
            File.WriteAllText(Path.Combine(data, "episodes.json"), "[]");
            EngineHost.RunFor(Config.AutosaveFrequency);
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("Episode 2 not found", TestHost.Text("Persistent/ErrorDialog/message"));
        }

        /// <summary>
        /// Two saved statuses of the forest, "old" and then "new", named in their books too.
        /// </summary>
        private void WriteStatuses()
        {
            // The replacement only matches the compact "Name":"In the forest" form of the book
            // file; each status gets Id 1 or 2 and a Created time one minute apart.
            string book = File.ReadAllText(Path.Combine(data, "books", "2.json"));
            var statuses = new JArray();
            foreach (string name in new[] { "old", "new" })
                statuses.Add(new JObject { ["Id"] = statuses.Count + 1, ["Name"] = name, ["Created"] = "03/14/2026 10:0" + statuses.Count + ":00",
                    ["Status"] = book.Replace("\"Name\":\"In the forest\"", "\"Name\":\"Forest " + name + "\"") });
            Directory.CreateDirectory(Path.Combine(data, "statuses"));
            File.WriteAllText(Path.Combine(data, "statuses", "2.json"), statuses.ToString());
        }

        [Fact]
        public void LoadAsksToSaveFirstThenOpensTheChosenStatusNewestFirst()
        {
            var host = Start();
            // With no saved status, the chooser shows no row, not even a blank one.
            host.Menu("Edit", "loadButton");
            host.Input("click Persistent/AlertDialog/cancelButton");
            Wait(() => EngineHost.Find("BookAuth/UI/StatusChooserDialog") != null && EngineHost.Find("BookAuth/UI/StatusChooserDialog").activeSelf);
            Assert.Empty(TestHost.Entries(StatusChooser));
            host.Input("click " + StatusChooser + "/cancelButton");

            WriteStatuses();
            host.Menu("Edit", "loadButton");
            Assert.Equal("Save the book?", TestHost.Text("Persistent/AlertDialog/message"));
            host.Input("click Persistent/AlertDialog/cancelButton");
            Wait(() => EngineHost.Find("BookAuth/UI/StatusChooserDialog") != null && EngineHost.Find("BookAuth/UI/StatusChooserDialog").activeSelf);
            // Entries run newest first, so row 2 is the older "old" status.
            Assert.Equal(new[] { "Save 2 new: 14/03/2026 10:01:00", "Save 1 old: 14/03/2026 10:00:00" }, TestHost.Entries(StatusChooser));
            host.Choose(StatusChooser, 2);
            Wait(() => Cached().Name == "Forest old");
            Assert.Equal(200 * Config.MmToAuthoringCanvasUnits, Cached().Size.X, 3);
            // Answering No adds no status.
            Assert.Equal(2, Statuses().Count);

            // Yes: the book is saved first, and the chooser comes once the notice is dismissed.
            host.Menu("Edit", "loadButton");
            host.Input("click Persistent/AlertDialog/okButton");
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            // Yes saves the loaded "Forest old" book as a third status before the chooser opens.
            Assert.Equal(3, Statuses().Count);
            Assert.Contains("Forest old", (string)Statuses()[2]["Status"]);
            host.Input("click Persistent/ErrorDialog/cancelButton");
            Wait(() => EngineHost.Find("BookAuth/UI/StatusChooserDialog").activeSelf);
            Assert.Equal(3, TestHost.Entries(StatusChooser).Count);
            // With three statuses, newest first, row 2 is now "new".
            host.Choose(StatusChooser, 2);
            Wait(() => Cached().Name == "Forest new");
        }

        [Fact]
        public void TheNewBookEditorSavesUnderANameBeforeLoadAndRefusesAnInvalidFile()
        {
            // createNew opens the create-book screen instead of login, with no server project
            // behind it.
            var host = TestHost.Start(url, ApplicationMode.Authoring, createNew: true);
            Wait(() => EngineHost.Find("AuthCreate") != null);
            string folder = Application.persistentDataPath;
            // A file with only a name is written to the persistent folder as the invalid file
            // chosen later.
            File.WriteAllText(Path.Combine(folder, "half.book"), "{\"Name\": \"half a book\"}");
            host.Input("type AuthCreate/CreateBookMenu/bookNameField Moon diary");
            host.Input("click AuthCreate/CreateBookMenu/createBookButton");
            Wait(() => EngineHost.Find("BookAuth/BookFiles") != null);
            EngineHost.RunFrames(2);

            // Yes: the new book has no file, so a name is asked; the file list opens once it is saved.
            host.Menu("Edit", "loadButton");
            Assert.Equal("Save the book?", TestHost.Text("Persistent/AlertDialog/message"));
            host.Input("click Persistent/AlertDialog/okButton");
            // Yes on a book with no file asks for a name in an input dialog, whose message repeats
            // the question.
            Assert.Equal("Save the book?", TestHost.Text("Persistent/InputDialog/message"));
            host.Input("type Persistent/InputDialog/inputField diary");
            host.Input("click Persistent/InputDialog/okButton");
            Assert.True(File.Exists(Path.Combine(folder, "diary.book")));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            Assert.True(TestHost.Open("Persistent/LoadDialog"));
            // IndexOf is 0-based and Choose is 1-based, hence the + 1.
            host.Choose(Files, TestHost.Entries(Files).IndexOf("diary.book") + 1);
            Wait(() => !TestHost.Open("Persistent/LoadingScreen"));

            // No, then the invalid file: the dialog says so, and Save keeps the open file whole.
            host.Menu("Edit", "loadButton");
            host.Input("click Persistent/AlertDialog/cancelButton");
            host.Choose(Files, TestHost.Entries(Files).IndexOf("half.book") + 1);
            Assert.Equal("The loaded book is not valid.", TestHost.Text("Persistent/ErrorDialog/message"));
            Assert.False(TestHost.Open("Persistent/LoadingScreen"));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            host.Menu("Edit", "saveButton");
            Assert.Equal("The book was saved.", TestHost.Text("Persistent/ErrorDialog/message"));
            // Save rewrites the open file, which still holds the book named in the create screen,
            // not its file name.
            Assert.Equal("Moon diary", BookSerializer.Deserialize(File.ReadAllText(Path.Combine(folder, "diary.book"))).Name);
        }

        [Fact]
        public void ALoadedStatusIsEditedOnTheSpreadItShows()
        {
            WriteStatuses();
            var host = Start();
            // The editor is moved off spread 0 before loading, yet the new text lands on spread 0
            // of the loaded book.
            host.Input("click BookAuth/SpreadNavigator/nextSpreadButton");
            host.Menu("Edit", "loadButton");
            host.Input("click Persistent/AlertDialog/cancelButton");
            Wait(() => EngineHost.Find("BookAuth/UI/StatusChooserDialog") != null && EngineHost.Find("BookAuth/UI/StatusChooserDialog").activeSelf);
            host.Choose(StatusChooser, 1);
            Wait(() => Cached().Name == "Forest new");
            int before = Cached().Spreads[0].Pages.Sum(x => x.Elements.Count);
            host.Menu("Create", "createTextButton");
            Assert.Equal(before + 1, Cached().Spreads[0].Pages.Sum(x => x.Elements.Count));
            // Add was disabled on the back cover; on the loaded front cover it inserts a spread.
            host.Input("click BookAuth/PageManager/addSpreadButton");
            // The loaded book had two spreads, and adding one makes three.
            Assert.Equal(3, Cached().Spreads.Count);
        }

        [Fact]
        public void AnAutosaveWhileTheSavedNoticeIsOpenLeavesLoadToOpenTheChooser()
        {
            WriteStatuses();
            var host = Start();
            host.Menu("Edit", "loadButton");
            host.Input("click Persistent/AlertDialog/okButton");
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            // Yes saved first, giving a third status.
            Assert.Equal(3, Statuses().Count);
            // The person reads the notice while an autosave comes.
            EngineHost.RunFor(Config.AutosaveFrequency + 0.1f);
            // The autosave comes while the notice is still open and adds a fourth; the notice
            // keeps its text, and closing it still opens the chooser.
            Wait(() => Statuses().Count == 4);
            EngineHost.RunFor(0.5f);
            Assert.Equal("The book was saved.", TestHost.Text("Persistent/ErrorDialog/message"));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            Wait(() => EngineHost.Find("BookAuth/UI/StatusChooserDialog") != null && EngineHost.Find("BookAuth/UI/StatusChooserDialog").activeSelf);
        }

        [Fact]
        public void AnalyticsShowsTheCountsAndAveragesOfTheLoadedBook()
        {
            var host = Start();
            host.Menu("View", "bookAnalyticsButton");
            string dialog = "BookAuth/UI/BookAnalyticsDialog/";
            Assert.True(EngineHost.Find("BookAuth/UI/BookAnalyticsDialog").activeSelf);
            // Counts read in this order: images, texts, videos, animations, sounds, links,
            // playlists.
            Assert.Equal(new[] { "1", "1", "1", "0", "0", "0", "0" }, new[] { "totalImages", "totalTexts", "totalVideos", "totalAnimations", "totalSounds", "totalLinks", "totalPlaylists" }
                .Select(x => TestHost.Text(dialog + x + "Display")));
            // The only text, "In the forest", has 3 words, all unique.
            Assert.Equal("3.00", TestHost.Text(dialog + "wordsInBookDisplay"));
            Assert.Equal("3", TestHost.Text(dialog + "uniqueWordsDisplay"));
            // "In the forest" over the book's three pages.
            Assert.Equal("1.00", TestHost.Text(dialog + "wordsPerPageDisplay"));
            // Letters per word: (2 + 3 + 6) / 3 = 11 / 3, shown as 3.67.
            Assert.Equal("3.67", TestHost.Text(dialog + "charactersPerWordDisplay"));
            host.Input("click " + dialog + "closeButton");
            Assert.False(EngineHost.Find("BookAuth/UI/BookAnalyticsDialog").activeSelf);
        }

        [Fact]
        public void TooltipsProjectInfoAndUsageEvents()
        {
            var host = Start();
            GameObject save = EngineHost.Find("BookAuth/UI/Edit/contents/saveButton");
            host.Input("click BookAuth/UI/Edit");
            EventSystem.Hover(save);
            // The popup stays hidden 0.1 s before TooltipDelay and shows 0.1 s after it.
            EngineHost.RunFor(Config.TooltipDelay - 0.1f);
            Assert.False(EngineHost.Find("BookAuth/TooltipDisplay/popup").activeInHierarchy);
            EngineHost.RunFor(0.2f);
            Assert.Equal("Save", TestHost.Text("BookAuth/TooltipDisplay/popup/text"));
            // One frame after hovering ends, the popup is hidden.
            EventSystem.Hover(null);
            EngineHost.RunFrames(1);
            Assert.False(EngineHost.Find("BookAuth/TooltipDisplay/popup").activeInHierarchy);

            Assert.Equal("In the forest", TestHost.Text("BookAuth/ProjectInfo/projectName"));
            Assert.Equal("[forest]", TestHost.Text("BookAuth/ProjectInfo/episodeType"));
            Assert.Equal("v1.0", TestHost.Text("BookAuth/ProjectInfo/projectVersion"));

            var spread = EngineHost.Find("BookAuth/View/Workspace/Spread").transform;
            // The existing elements' Data are kept so the newly created element can be picked out
            // by exclusion.
            var existing = spread.GetComponentsInChildren<UiElement>().Select(x => x.Data).ToList();
            host.Menu("Create", "createTextButton");
            UiElement created = spread.GetComponentsInChildren<UiElement>().Single(x => !existing.Contains(x.Data));
            host.Input("drag " + TestHost.PathOf(created) + " 50 0");
            host.Menu("Edit", "deleteButton");
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.DoesNotContain(created.Data, Cached().Spreads[0].RightPage.Elements);
            var events = EngineHost.Log.Where(x => x.StartsWith("Analytics event: ")).ToList();
            // Only the text after the last " / " is compared, in the order create, move, delete.
            Assert.Equal(new[] { "CreateElement", "MoveElement", "DeleteElement" }, events.Select(x => x.Substring(x.LastIndexOf(" / ") + 3)));
            // The project's and the episode's ids, which login posts before book-auth opens.
            Assert.All(events, x => Assert.StartsWith("Analytics event: Project 1 - Episode 2 / ", x));
        }

        /// <summary>
        /// The sizes and positions of the book and its elements.
        /// </summary>
        private static List<float> Geometry(Book book)
        {
            // Book size first, then x, y, width and height for each element in spread and page
            // order, so list equality checks both values and order.
            var values = new List<float> { book.Size.X, book.Size.Y };
            foreach (var element in book.Spreads.SelectMany(x => x.Pages).SelectMany(x => x.Elements))
                values.AddRange(new[] { element.Position.X, element.Position.Y, element.Size.X, element.Size.Y });
            return values;
        }

        [Fact]
        public void PreviewShowsTheBookInPlayerUnitsAndEscOrEditBringsItBackUnchanged()
        {
            var host = Start();
            // Snapshot in canvas units before the preview converts the book.
            List<float> before = Geometry(Cached());
            host.Menu("Edit", "previewButton");
            Wait(() => EngineHost.Find("PlayerUi") != null);
            // While previewing, the cached book is in player units.
            Assert.Equal(200 * Config.MmToPlayerRenderingUnits, Cached().Size.X, 3);

            host.Input("key Escape");
            Wait(() => EngineHost.Find("BookAuth") != null);
            EngineHost.RunFrames(2);
            // After Escape, every value has to equal the snapshot exactly, with no tolerance.
            Assert.Equal(before, Geometry(Cached()));

            // The player's Edit button shows in the preview and returns the same way.
            host.Menu("Edit", "previewButton");
            Wait(() => EngineHost.Find("PlayerUi") != null);
            // The player's return-to-authoring button restores the same geometry as Escape.
            host.Input("click PlayerUi/ReturnToAuthoringButton");
            Wait(() => EngineHost.Find("BookAuth") != null);
            EngineHost.RunFrames(2);
            Assert.Equal(before, Geometry(Cached()));
        }
    }
}
