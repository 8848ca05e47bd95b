using System.IO;
using Jalnolin.Common;
using Jalnolin.Host;
using UnityEngine;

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
}
