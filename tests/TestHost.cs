using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnolin.Common;
using Jalnolin.Host;
using LanneTra.Utils.RestUtil;
using UnityEngine;
using Xunit;

namespace Jalnolin.Tests
{
    /// <summary>
    /// Starts the program as the host does, on a data folder of the test's own.
    /// </summary>
    public static class TestHost
    {
        public static Host.Host Start(string apiUrl = "http://127.0.0.1:9/", ApplicationMode mode = ApplicationMode.Authoring, bool createNew = false, string bookFile = null)
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "jalnolin-test-" + Path.GetRandomFileName());
            // The session's credentials are process state: a new start has none.
            LoginCredentials.Username = null;
            LoginCredentials.Password = null;
            LoginCredentials.ProjectID = -1;
            LoginCredentials.Spread = 0;
            var host = new Host.Host(new HostSettings { ApiUrl = apiUrl, DataDir = dataDir, Mode = mode, CreateNew = createNew, BookFile = bookFile });
            host.Start();
            return host;
        }

        /// <summary>
        /// A folder of the test's own with a copy of the stand-in server's sample data.
        /// </summary>
        public static string SampleData(string prefix)
        {
            string data = Path.Combine(Path.GetTempPath(), prefix + Path.GetRandomFileName());
            string sample = Path.Combine(System.AppContext.BaseDirectory, "storiesapi-data");
            foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(data, Path.GetRelativePath(sample, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return data;
        }

        /// <summary>
        /// One input line as the person gives it; the frames of its wait run at once.
        /// </summary>
        public static void Input(this Host.Host host, string line)
        {
            float wait;
            host.Execute(line, System.Console.Out, out wait);
            EngineHost.RunFor(wait > 0 ? wait : EngineHost.FrameTime);
        }

        /// <summary>
        /// Signs in on the login screen as the sample user, until the project chooser lists the
        /// server's projects.
        /// </summary>
        public static void SignIn(this Host.Host host)
        {
            Xunit.Assert.True(EngineHost.RunUntil(() => Open("Login/LoginScreen"), 10), "timed out");
            host.Input("type Login/LoginScreen/usernameField anna");
            host.Input("type Login/LoginScreen/passwordField moonfox");
            host.Input("click Login/LoginScreen/okButton");
            Xunit.Assert.True(EngineHost.RunUntil(() => EngineHost.Find("Login/ProjectChooser/entryContainer/entryPrefab(Clone)") != null, 10), "timed out");
        }

        public static void ChooseFirstProject(this Host.Host host)
        {
            host.Input("click Login/ProjectChooser/entryContainer/entryPrefab(Clone)");
            host.Input("click Login/ProjectChooser/okButton");
            if (host.Settings.Mode != ApplicationMode.Authoring)
                return;
            // The editor then asks for the episode: the first, the cover.
            Xunit.Assert.True(EngineHost.RunUntil(() => Open("Login/EpisodeChooser") && EngineHost.Find("Login/EpisodeChooser/entryContainer/entryPrefab(Clone)") != null, 10), "timed out");
            host.Input("click Login/EpisodeChooser/entryContainer/entryPrefab(Clone)");
            host.Input("click Login/EpisodeChooser/okButton");
        }

        /// <summary>
        /// Opens a menu of book-auth's menu bar, if closed, and clicks its item's button.
        /// </summary>
        public static void Menu(this Host.Host host, string menu, string button)
        {
            if (!EngineHost.Find("BookAuth/UI/" + menu + "/contents").activeInHierarchy)
                host.Input("click BookAuth/UI/" + menu);
            host.Input("click BookAuth/UI/" + menu + "/contents/" + button);
        }

        /// <summary>
        /// The texts of a chooser's (a list dialog's) entries on screen.
        /// </summary>
        public static List<string> Entries(string chooser)
        {
            return EngineHost.Find(chooser + "/entryContainer").transform.GetComponentsInChildren<UnityEngine.UI.Text>(false)
                .Select(x => x.text).ToList();
        }

        /// <summary>
        /// Clicks the k-th entry (from 1), then OK, as the person picks from the list.
        /// </summary>
        public static void Choose(this Host.Host host, string chooser, int k)
        {
            host.Input("click " + chooser + "/entryContainer/entryPrefab(Clone)[" + k + "]");
            host.Input("click " + chooser + "/okButton");
        }

        public static string PathOf(Component component)
        {
            string path = component.name;
            for (Transform t = component.transform.parent; t != null; t = t.parent)
                path = t.name + "/" + path;
            return path;
        }

        public static bool Open(string path)
        {
            GameObject menu = EngineHost.Find(path);
            return menu != null && menu.GetComponent<Jalnolin.Common.Ui.MenuBehaviour>().IsOpen;
        }

        public static string Text(string path)
        {
            return EngineHost.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }
    }

    /// <summary>
    /// The shared setup of the test classes that run against the stand-in server: each test gets
    /// a copy of its sample data (data) served on a free loopback port (server, at url); at the
    /// end the engine and the controllers are reset, the server stopped and the copy deleted.
    /// </summary>
    public abstract class ServerFixture : IDisposable
    {
        protected readonly string data;
        protected readonly StoriesApi.Server server;
        protected readonly string url;

        protected ServerFixture()
        {
            data = TestHost.SampleData("jalnolin-" + GetType().Name + "-");
            server = new StoriesApi.Server(data);
            url = server.Start(0);
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            OVRInput.Reset();
            server.Stop();
            Directory.Delete(data, true);
        }

        protected static void Wait(Func<bool> done)
        {
            Assert.True(EngineHost.RunUntil(done, 10), "timed out");
        }

        /// <summary>
        /// Makes the call, runs frames until it answers, and returns the result (fails on an error).
        /// </summary>
        protected static T Call<T>(Action<Action<T>, Action<RestCallError>> call) where T : class
        {
            T result = null;
            RestCallError error = null;
            call(x => result = x, x => error = x);
            Assert.True(EngineHost.RunUntil(() => result != null || error != null, 10), "no answer");
            Assert.True(error == null, error == null ? null : error.Code + " " + error.Description);
            return result;
        }
    }
}
