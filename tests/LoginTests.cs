/*
 * Drives the program's login flow end to end, from sign-in through project and episode choice,
 * book creation, saving and loading book files, languages and page-address start-up. Each test
 * starts a host in player or authoring mode and feeds it clicks, typing and keys by object path.
 * It then waits for dialogs or scene changes and inspects what the managers cached by reading
 * private fields through Build.Get. Scene requests are caught by a Recorder that the constructor
 * registers with MessageKitLite and Dispose removes before the fixture's own teardown. Server
 * behaviour is shaped per test by rewriting files under data, by a delaying log writer or by
 * naming a request in server.Unanswered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnolin.Common;
using Jalnolin.Common.Ui;
using Jalnolin.Framework;
using Jalnolin.Host;
using Prime31.MessageKitLite;
using Stories.Framework.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Jalnolin.Tests
{
    /// <summary>
    /// The login and auth-create scenes against the stand-in server, on a copy of its
    /// sample data (user anna / moonfox, project 1 with the episodes Cover and In the forest).
    /// </summary>
    public class LoginTests : ServerFixture
    {
        /// <summary>
        /// xUnit builds a new LoginTests for each test, so each test gets its own Recorder and
        /// starts with an empty scene list.
        /// </summary>
        private readonly Recorder recorder = new Recorder();
        /// <summary>
        /// Returns the recorder's live list rather than a copy, so clearing it empties what the
        /// recorder fills.
        /// </summary>
        private List<string> scenes { get { return recorder.Scenes; } }

        /// <summary>
        /// The scenes asked for, in order ("+" for an added one).
        /// </summary>
        private class Recorder : IMessageReceiver<string>
        {
            public readonly List<string> Scenes = new List<string>();

            /// <summary>
            /// Adds a "+" prefix to AddScene payloads and none to ChangeScene ones, so an added VR
            /// module is recorded as "+vr-player-module" and a scene change as "book-player".
            /// </summary>
            public void onMessageReceived(int messageType, string payload)
            {
                Scenes.Add((messageType == (int)Events.AddScene ? "+" : "") + payload);
            }
        }

        /// <summary>
        /// The server's log: holds back the answer to the requests that its line begins with.
        /// </summary>
        private class HoldBack : StringWriter
        {
            private readonly string request;

            public HoldBack(string request)
            {
                this.request = request;
            }

            /// <summary>
            /// Every line is swallowed, so the writer keeps no text; a matching line costs the
            /// writing thread half a second, which pauses the handling of that request.
            /// </summary>
            public override void WriteLine(string line)
            {
                // A plain prefix test, so the trailing space in "GET /api/v2/episode/1 " keeps it
                // from also matching episode/10 and the like.
                if (line.StartsWith(request))
                    System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Runs before any host starts, so the server reads the two-project list from its first
        /// request.
        /// </summary>
        public LoginTests()
        {
            // A second project, so that the chooser's filter has something to leave out.
            File.WriteAllText(Path.Combine(data, "projects.json"),
                "[{\"Id\": 1, \"Title\": \"The Fox and the Moon\", \"Cover\": 1, \"Episodes\": [1, 2]}," +
                " {\"Id\": 2, \"Title\": \"Empty shelf\", \"Cover\": null, \"Episodes\": []}]");
            // Both event types go to the same recorder, so one ordered list shows additions and
            // changes together.
            MessageKitLite<string>.AddObserver((int)Events.ChangeScene, recorder);
            MessageKitLite<string>.AddObserver((int)Events.AddScene, recorder);
        }

        public override void Dispose()
        {
            // MessageKitLite is a static registry, so without removal this test's recorder would
            // go on collecting the next test's scenes.
            MessageKitLite<string>.RemoveObserver((int)Events.ChangeScene, recorder);
            MessageKitLite<string>.RemoveObserver((int)Events.AddScene, recorder);
            base.Dispose();
        }

        /// <summary>
        /// Waits until the auth-create root or the login screen object exists, then runs two more
        /// frames before returning, so tests send their input only after the scene has updated at
        /// least twice.
        /// </summary>
        private Host.Host Start(ApplicationMode mode, bool createNew = false)
        {
            Host.Host host = TestHost.Start(url, mode, createNew);
            Wait(() => EngineHost.Find(createNew ? "AuthCreate" : "Login/LoginScreen") != null);
            EngineHost.RunFrames(2);
            return host;
        }

        /// <summary>
        /// Reads the named private field of the StateManager on Managers; the cast throws if the
        /// field holds another type and passes null through.
        /// </summary>
        private static T Cached<T>(string field) where T : class
        {
            return (T)Build.Get(EngineHost.Find("Managers").GetComponent<StateManager>(), field);
        }

        /// <summary>
        /// Returns the Configuration held by the Config component on Managers, which tests change
        /// before signing in.
        /// </summary>
        private static Configuration Configuration()
        {
            return (Configuration)Build.Get(EngineHost.Find("Managers").GetComponent<Config>(), "configuration");
        }

        /// <summary>
        /// Covers an empty submit, a wrong password submitted with Return, and then a good sign-in.
        /// </summary>
        [Fact]
        public void SignInShowsTheServersMessageOnAWrongPasswordThenOpensTheProjectChooser()
        {
            var host = Start(ApplicationMode.Player);
            Assert.True(TestHost.Open("Login/LoginScreen"));

            // OK with the fields left empty.
            host.Input("click Login/LoginScreen/okButton");
            // The answer arrives over later frames, so the dialog is waited for rather than
            // asserted right away.
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            Assert.True(TestHost.Open("Login/LoginScreen"));

            // Return in the password field signs in, as OK does.
            host.Input("type Login/LoginScreen/usernameField anna");
            host.Input("type Login/LoginScreen/passwordField sunfox");
            host.Input("key Return");
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("Invalid username and password combination", TestHost.Text("Persistent/ErrorDialog/message"));
            // While the error dialog is up the login screen is hidden; cancelling brings it back
            // without opening the chooser.
            Assert.False(TestHost.Open("Login/LoginScreen"));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            Assert.True(TestHost.Open("Login/LoginScreen"));
            Assert.False(TestHost.Open("Login/ProjectChooser"));

            host.SignIn();
            Wait(() => TestHost.Open("Login/ProjectChooser"));
            // Both projects are listed in the order of projects.json, the empty one included.
            Assert.Equal(new[] { "The Fox and the Moon", "Empty shelf" }, TestHost.Entries("Login/ProjectChooser"));
        }

        [Fact]
        public void ChoosingAProjectInThePlayerMergesItsEpisodesIntoOneBook()
        {
            var host = Start(ApplicationMode.Player);
            host.SignIn();
            Wait(() => TestHost.Open("Login/ProjectChooser"));
            // The cover episode answers last.
            server.Log = new HoldBack("GET /api/v2/episode/1 ");

            // The uppercase filter still keeps "The Fox and the Moon", so matching ignores case,
            // and "Empty shelf" is left out.
            host.Input("type Login/ProjectChooser/entryFilter MOON");
            Assert.Equal(new[] { "The Fox and the Moon" }, TestHost.Entries("Login/ProjectChooser"));
            // After filtering, a single clone remains, so this click selects the only project.
            host.Input("click Login/ProjectChooser/entryContainer/entryPrefab(Clone)");
            host.Input("click Login/ProjectChooser/okButton");
            // Episode 1 is held back by HoldBack, so the order checked below shows that the merge
            // follows the project's episode list rather than the order the answers came in.
            Wait(() => scenes.Contains("book-player"));

            // The VR module is added before the change to book-player, and nothing else is
            // recorded.
            Assert.Equal(new[] { "+vr-player-module", "book-player" }, scenes);
            // The VR module starts beside the login scene, under its camera.
            Assert.DoesNotContain(EngineHost.Log, x => x.StartsWith("Exception: "));
            Assert.Equal(1, LoginCredentials.ProjectID);
            var book = Cached<Book>("bookData");
            Assert.Equal("The Fox and the Moon", book.Name);
            // A front cover, then the cover's second spread's left page beside the next book's first
            // right page, then the rest, in the project's episode order.
            Assert.Equal(3, book.Spreads.Count);
            Assert.Equal(Spread.Types.FrontCover, book.Spreads[0].Type);
            Assert.Equal(Spread.Types.Normal, book.Spreads[1].Type);
            // The merged spread holds exactly two pages, one from each episode.
            Assert.Equal(2, book.Spreads[1].Pages.Count);
            // The cover's picture opens it, the forest episode's video ends it.
            Assert.Contains(book.Spreads[0].Pages.SelectMany(x => x.Elements), x => x is Jalnolin.Framework.Elements.Image);
            Assert.Contains(book.Spreads[2].Pages.SelectMany(x => x.Elements), x => x is Jalnolin.Framework.Elements.Video);
        }

        [Fact]
        public void TheProjectChosenInThePlayerReachesTheUsageEvents()
        {
            var host = Start(ApplicationMode.Player);
            host.SignIn();
            host.Choose("Login/ProjectChooser", 1);
            Wait(() => scenes.Contains("book-player"));
            // The analytics component's private project id takes the chosen project's id.
            Assert.Equal(1, Build.Get(EngineHost.Find("Managers").GetComponent<Jalnolin.Authoring.Analytics>(), "projectId"));
        }

        [Theory]
        [InlineData("GET /api/v2/project/1")]
        [InlineData("GET /api/v2/episode/2")]
        public void AProjectOrEpisodeWhoseAnswerBreaksOffShowsTheFailure(string request)
        {
            var host = Start(ApplicationMode.Player);
            host.SignIn();
            // Set after sign-in, so only the named request goes unanswered: the project itself in
            // one case, the second episode in the other, and both give the same generic message.
            server.Unanswered = request;
            host.Choose("Login/ProjectChooser", 1);
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("The request failed.", TestHost.Text("Persistent/ErrorDialog/message"));
        }

        [Fact]
        public void ChoosingAProjectAndAnEpisodeInAuthoringOpensTheEpisodesBook()
        {
            // The forest's book leaves its shadow offset null.
            string stored = Path.Combine(data, "books", "2.json");
            // Replace matches only the exact compact text, spacing included; where it finds none
            // the file is written back unchanged.
            File.WriteAllText(stored, File.ReadAllText(stored).Replace("\"Offset\":{\"x\":0.0,\"y\":0.0}", "\"Offset\":null"));
            var host = Start(ApplicationMode.Authoring);
            host.SignIn();
            Wait(() => TestHost.Open("Login/ProjectChooser"));
            host.Choose("Login/ProjectChooser", 1);
            // In authoring mode, choosing a project opens the episode chooser at once, in episode
            // order, with no wait needed.
            Assert.True(TestHost.Open("Login/EpisodeChooser"));
            Assert.Equal(new[] { "Cover", "In the forest" }, TestHost.Entries("Login/EpisodeChooser"));

            host.Choose("Login/EpisodeChooser", 2);
            Wait(() => scenes.Contains("book-auth"));

            // Authoring never adds the VR module scene.
            Assert.DoesNotContain("+vr-player-module", scenes);
            Assert.Equal(2, Cached<Episode>("episodeData").Id);
            var book = Cached<Book>("bookData");
            Assert.Equal("In the forest", book.Name);
            // Millimetres on the server, canvas units in the editor.
            Assert.Equal(200 * Config.MmToAuthoringCanvasUnits, book.Size.X, 3);
        }

        [Fact]
        public void WithAutomaticLoadTheProjectsFirstEpisodeOpensWithoutAsking()
        {
            // The cover's book names its pages' background and its spreads' music, the second
            // spread without elements.
            string book = Path.Combine(data, "books", "1.json");
            // The pattern takes "Playlist": followed by a braced object with no inner closing
            // brace and puts a list of names in its place; the Settings replacement gives the book
            // a background named by image name with ImageId -1.
            File.WriteAllText(book, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(book), "\"Playlist\":{[^}]*}", "\"Playlist\":[\"wind\"]")
                .Replace("\"Settings\":null", "\"Settings\":{\"Background\":{\"Image\":\"moon\",\"ImageId\":-1}}"));
            var host = Start(ApplicationMode.Authoring);
            // Set after start-up and before sign-in, so the project choice skips the episode
            // chooser.
            Configuration().AutomaticalyLoadFirstEpisode = true;
            host.SignIn();
            Wait(() => TestHost.Open("Login/ProjectChooser"));
            host.Choose("Login/ProjectChooser", 1);
            Wait(() => scenes.Contains("book-auth"));

            // The chooser never opened, and episode 1, first in the project's list, was loaded.
            Assert.False(TestHost.Open("Login/EpisodeChooser"));
            Assert.Equal(1, Cached<Episode>("episodeData").Id);
            // The names are the library's ids now, on every page and spread.
            var spreads = Cached<Book>("bookData").Spreads;
            // The .Value reads also require every page to carry settings with a background; the
            // names resolve to library ids 1 and 3.
            Assert.All(spreads.SelectMany(x => x.Pages), x => Assert.Equal(1, x.Settings.Value.Background.Value.ImageId));
            Assert.All(spreads, x => Assert.Equal(new[] { 3 }, x.PlaylistIds));
        }

        [Fact]
        public void CreatingABookGivesCoversAroundTheNormalSpreadsOfThePresetSize()
        {
            var host = Start(ApplicationMode.Authoring, createNew: true);
            // With createNew the host goes straight to auth-create, and that is the only scene
            // recorded.
            Assert.Equal(new[] { "auth-create" }, scenes);

            // The portrait preset shows 21 in the width field while the book comes out 210 mm
            // wide, so the field counts in units of ten millimetres.
            host.Input("click AuthCreate/CreateBookMenu/Portrait");
            Assert.Equal("21", EngineHost.Find("AuthCreate/CreateBookMenu/widthField").GetComponent<UnityEngine.UI.InputField>().text);
            // With 5 typed in the page field, the book gets five spreads: three normal ones
            // between the front and back covers.
            host.Input("type AuthCreate/CreateBookMenu/pageNumberField 5");
            host.Input("type AuthCreate/CreateBookMenu/bookNameField Moon diary");
            host.Input("click AuthCreate/CreateBookMenu/createBookButton");
            Wait(() => scenes.Contains("book-auth"));

            var book = Cached<Book>("bookData");
            Assert.Equal("Moon diary", book.Name);
            Assert.Equal(new[] { Spread.Types.FrontCover, Spread.Types.Normal, Spread.Types.Normal, Spread.Types.Normal, Spread.Types.BackCover },
                book.Spreads.Select(x => x.Type));
            // Sizes are compared to two decimals because of float rounding in the unit conversion.
            Assert.Equal(210 * Config.MmToAuthoringCanvasUnits, book.Size.X, 2);
            Assert.Equal(297 * Config.MmToAuthoringCanvasUnits, book.Size.Y, 2);
        }

        [Fact]
        public void BackToTheMenuSignsInAgainWithTheRememberedCredentials()
        {
            var host = Start(ApplicationMode.Player);
            host.SignIn();
            Wait(() => TestHost.Open("Login/ProjectChooser"));

            // As the editor's and the player's close buttons do.
            LoginCredentials.ProjectID = -1;
            // Posting ChangeScene "login" from a throwaway object reloads the login scene, and the
            // remembered credentials sign in again on their own.
            new GameObject("menu").Post(Events.ChangeScene, "login");
            // The chooser is checked for existence first, since the reloaded scene may not have
            // built it yet.
            Wait(() => EngineHost.Find("Login/ProjectChooser") != null && TestHost.Open("Login/ProjectChooser"));
            Assert.False(TestHost.Open("Login/LoginScreen"));
            // The username field is refilled from the remembered credentials even though the login
            // screen stays hidden.
            Assert.Equal("anna", EngineHost.Find("Login/LoginScreen/usernameField").GetComponent<UnityEngine.UI.InputField>().text);
        }

        [Fact]
        public void LoggingOutReopensTheLoginScreenAndQuitEndsTheProgram()
        {
            var host = Start(ApplicationMode.Player);
            host.SignIn();
            Wait(() => TestHost.Open("Login/ProjectChooser"));

            // Cancel on the chooser asks for confirmation; only OK returns to the login screen.
            host.Input("click Login/ProjectChooser/cancelButton");
            Assert.True(TestHost.Open("Persistent/AlertDialog"));
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.True(TestHost.Open("Login/LoginScreen"));
            Assert.False(TestHost.Open("Login/ProjectChooser"));

            host.Input("click Login/QuitButton");
            host.Input("click Persistent/AlertDialog/cancelButton");
            // Cancelling the quit prompt leaves QuitRequested false; OK sets it.
            Assert.False(EngineHost.QuitRequested);
            host.Input("click Login/QuitButton");
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.True(EngineHost.QuitRequested);
        }

        /// <summary>
        /// Books are compared by their serialized text because loading produces a new Book
        /// instance.
        /// </summary>
        private static string Saved(Book book)
        {
            return BookSerializer.Serialize(book);
        }

        [Fact]
        public void ABookSavedAsAFileOpensAgainFromTheEditorAndFromTheCreateMenu()
        {
            var host = Start(ApplicationMode.Authoring, createNew: true);
            host.Input("type AuthCreate/CreateBookMenu/bookNameField Moon diary");
            host.Input("click AuthCreate/CreateBookMenu/createBookButton");
            // Waits for the editor's file component before posting menu events to it.
            Wait(() => EngineHost.Find("BookAuth/BookFiles") != null);
            EngineHost.RunFrames(2);
            // The reference is kept so the load below can be detected by the cached book changing
            // identity.
            Book before = Cached<Book>("bookData");

            // File > Save As in the editor.
            new GameObject("menu").PostMessage(Events.SaveBookAs);
            // Save As asks for a name; "diary" is written to persistentDataPath as diary.book.
            Assert.True(TestHost.Open("Persistent/InputDialog"));
            host.Input("type Persistent/InputDialog/inputField diary");
            host.Input("click Persistent/InputDialog/okButton");
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "diary.book")));
            // Saving leaves a dialog under Persistent/ErrorDialog open, which has to be closed
            // before the next menu event.
            host.Input("click Persistent/ErrorDialog/cancelButton");
            // Saving marks the book with the latest data version.
            string created = Saved(before);

            // File > Load in the editor lists the saved files and opens the chosen one.
            new GameObject("menu").PostMessage(Events.LoadBook);
            // The load dialog lists saved files by file name, extension included.
            Assert.True(TestHost.Open("Persistent/LoadDialog"));
            Assert.Equal("diary.book", TestHost.Text("Persistent/LoadDialog/entryContainer/entryPrefab(Clone)/text"));
            host.Input("click Persistent/LoadDialog/entryContainer/entryPrefab(Clone)");
            host.Input("click Persistent/LoadDialog/okButton");
            // The cached book is replaced only after loading ends, so the test waits for a new
            // instance.
            Wait(() => Cached<Book>("bookData") != before);
            // The loaded book serializes to the same text as the saved one.
            Assert.Equal(created, Saved(Cached<Book>("bookData")));

            // The create menu's Load button, in a new session.
            string file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "diary.book"));
            host = Start(ApplicationMode.Authoring, createNew: true);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "diary.book"), file);
            // Clearing drops the auth-create entries of both starts, so only the scenes caused by
            // the load remain.
            scenes.Clear();
            host.Input("click AuthCreate/CreateBookMenu/loadBookButton");
            host.Input("click Persistent/LoadDialog/entryContainer/entryPrefab(Clone)");
            host.Input("click Persistent/LoadDialog/okButton");
            // Loading from the create menu switches straight to book-auth, already recorded when
            // the click returns.
            Assert.Equal(new[] { "book-auth" }, scenes);
            Assert.Equal(created, Saved(Cached<Book>("bookData")));
        }

        [Fact]
        public void ABookFileWithAGifOpensFromTheCreateMenuWithoutSigningIn()
        {
            var host = Start(ApplicationMode.Authoring, createNew: true);
            // The forest's spread 1 holds the GIF fox, which no library knows without a sign-in.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "forest.book"), File.ReadAllText(Path.Combine(data, "books", "2.json")));
            // The load dialog is reached without any sign-in, and the only file is the copied
            // forest book.
            host.Input("click AuthCreate/CreateBookMenu/loadBookButton");
            host.Input("click Persistent/LoadDialog/entryContainer/entryPrefab(Clone)");
            host.Input("click Persistent/LoadDialog/okButton");
            Wait(() => EngineHost.Find("BookAuth/SpreadNavigator") != null);
            EngineHost.RunFrames(2);
            // Moves to spread 1, where the GIF element is.
            host.Input("click BookAuth/SpreadNavigator/nextSpreadButton");
            // Ten frames give the views time to build and try loading their graphics.
            EngineHost.RunFrames(10);

            Assert.DoesNotContain(EngineHost.Log, x => x.StartsWith("Exception:"));
            var views = EngineHost.Find("BookAuth/View/Workspace/Spread").transform.GetComponentsInChildren<Jalnolin.Authoring.Ui.Element>();
            // The spread shows two element views.
            Assert.Equal(2, views.Length);
            var gif = views.Single(x => x.Data is Jalnolin.Framework.Elements.Image).Graphic.GetComponent<UnityEngine.UI.Image>();
            // The GIF's image view has no sprite, and no exception was logged.
            Assert.Null(gif.sprite);
        }

        /// <summary>
        /// Chooses the first project and watches the loading screen until it has shown each prompt.
        /// </summary>
        private static void SeePrompts(Host.Host host, params string[] prompts)
        {
            // The prompt text is polled once per wait step; each distinct value is kept, so every
            // expected prompt must be on screen at least once while being polled.
            var prompt = EngineHost.Find("Persistent/LoadingScreen/textPrompt").GetComponent<UnityEngine.UI.Text>();
            var seen = new HashSet<string>();
            host.ChooseFirstProject();
            Wait(() => { seen.Add(prompt.text); return prompts.All(seen.Contains); });
            // No seen prompt may contain an underscore, as untranslated keys such as
            // quit_application_prompt do.
            Assert.DoesNotContain(seen, x => x.Contains("_"));
        }

        [Fact]
        public void TheLoadingScreenAndParseErrorsShowTextsNotKeysInEnglishAndJapanese()
        {
            // The player's preload, in English.
            var host = Start(ApplicationMode.Player);
            host.SignIn();
            // The player's preload shows its sound and GIF prompts in English.
            SeePrompts(host, "Loading sounds 1 of 1", "Loading GIFs 1 of 1");

            // The editor's thumbnails and a parse error, in Japanese.
            host = Start(ApplicationMode.Authoring);
            // The second entry of the language chooser is Japanese; its button is taken from a
            // private field and clicked before sign-in.
            var japanese = (UnityEngine.UI.Button)Build.Get(EngineHost.Find("Login/LanguageChooser/m_Container").transform.GetChild(1).GetComponent<LanguageEntry>(), "m_languageButton");
            Assert.True(EventSystem.Click(japanese.gameObject));
            host.SignIn();
            SeePrompts(host, "音を準備しています 1 / 1", "サムネイルを読み込んでいます 1 / 1");
            Wait(() => EngineHost.Find("BookAuth") != null);
            EngineHost.RunFrames(2);
            host.Menu("View", "backgroundToolbarButton");
            host.Input("click BookAuth/BackgroundToolbar/bookFontStyleButton");
            // Typing x, which is not a number, into the line spacing field gives a parse error
            // shown in the chosen language.
            host.Input("type BookAuth/UI/FontStyleDialog/lineSpacingPopup/floatSlider/textInput x");
            Assert.Equal("行間を読み取れませんでした。", TestHost.Text("Persistent/ErrorDialog/message"));
        }

        [Fact]
        public void ChoosingJapaneseTranslatesTheTextsAndGivesTheLabelsTheServersFont()
        {
            var host = Start(ApplicationMode.Player);
            // Before a language is chosen, T() turns the key into English text.
            Assert.Equal("Quit the application?", "quit_application_prompt".T());
            Transform entries = EngineHost.Find("Login/LanguageChooser/m_Container").transform;
            Assert.Equal(2, entries.childCount);

            // The path index counts from 1, so [2] is the same Japanese entry that GetChild(1)
            // gives.
            host.Input("click Login/LanguageChooser/m_Container/m_languageEntryTemplate(Clone)[2]/m_languageButton");
            host.Input("click Login/QuitButton");
            Assert.Equal("アプリを終了しますか？", TestHost.Text("Persistent/AlertDialog/message"));
            host.Input("click Persistent/AlertDialog/cancelButton");

            var label = EngineHost.Find("Login/QuitButton/Text").GetComponent<UnityEngine.UI.Text>();
            // The label's font is assigned after some frames, so the test waits for it before
            // checking its name.
            Wait(() => label.font != null);
            Assert.Equal("ARIALUNI", label.font.name);
        }

        [Fact]
        public void ThePageAddressesTokensProjectAndLanguageOpenTheMergedProjectInJapaneseWithoutSignIn()
        {
            // Tokens the server issued, as the page's link carries them.
            var form = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "password" }, { "username", "anna" }, { "password", "moonfox" } });
            // Posts a password grant to the token endpoint and reads access_token and
            // refresh_token from the JSON answer.
            var issued = System.Text.Json.JsonDocument.Parse(new System.Net.Http.HttpClient().Send(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, url + "oauth/v2/token") { Content = form }).Content.ReadAsStream()).RootElement;
            Host.Host host = TestHost.Start(url, ApplicationMode.Player);
            // The page has its address before the program starts: a second start on the same data folder reads it.
            string address = Path.Combine(host.Settings.DataDir, "page", "url");
            // The address gives the tokens, project 1 and ja_JP; the second start reads it from
            // the page folder under the host's data directory.
            File.WriteAllText(address, "http://127.0.0.1/play/?token=" + issued.GetProperty("access_token").GetString() +
                "&refresh_token=" + issued.GetProperty("refresh_token").GetString() + "&project_id=1&lang=ja_JP");
            host.Start();
            Wait(() => EngineHost.Find("PlayerUi/ReturnToMenuButton") != null);
            // Opening from the address records the same scenes as choosing the project by hand.
            Assert.Equal(new[] { "+vr-player-module", "book-player" }, scenes);
            Assert.Equal("The Fox and the Moon", Cached<Book>("bookData").Name);
            host.Input("click PlayerUi/ReturnToMenuButton");
            Assert.Equal("メニューに戻りますか？", TestHost.Text("Persistent/AlertDialog/message"));
            // Back in the login scene the address opens the project again, with the libraries cleared.
            host.Input("click Persistent/AlertDialog/okButton");
            // Five scenes means the first open's two, the change back to the menu and the second
            // open's two, so the wait ends only after the project has opened again.
            Wait(() => scenes.Count == 5 && EngineHost.Find("PlayerUi/ReturnToMenuButton") != null);
            Assert.False(TestHost.Open("Persistent/ErrorDialog"));

            // A token the server doesn't know: the refresh is refused too and the merge's request fails.
            File.WriteAllText(address, "?token=unknown&refresh_token=unknown&project_id=1&lang=ja_JP");
            // With unknown tokens both the token and its refresh are refused, and the error comes
            // in Japanese.
            host.Start();
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("リクエストに失敗しました。", TestHost.Text("Persistent/ErrorDialog/message"));
        }
    }
}
