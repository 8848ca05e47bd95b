using System;
using System.IO;
using Jalnolin.Common;

namespace Jalnolin.Host
{
    /// <summary>
    /// The start's settings, from its command line:
    /// [--api URL] [--data DIR] [--mode Authoring|Player] [--create-new] [--book FILE] [--scene NAME]
    /// </summary>
    public class HostSettings
    {
        /// <summary>
        /// The Stories API the program talks to: the stand-in server on this machine by default.
        /// </summary>
        public string ApiUrl = "http://127.0.0.1:5080/";
        public string DataDir = Path.Combine(Path.GetTempPath(), "jalnolin");
        public ApplicationMode Mode = ApplicationMode.Player;
        public bool CreateNew;
        /// <summary>
        /// A book file for the standalone player's entry (AutoBookLoader); null: none.
        /// </summary>
        public string BookFile;
        /// <summary>
        /// A registered scene opened after boot in place of login; null: none.
        /// </summary>
        public string Scene;

        public static HostSettings Parse(string[] args)
        {
            var settings = new HostSettings();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--api": settings.ApiUrl = args[++i]; break;
                    case "--data": settings.DataDir = args[++i]; break;
                    case "--mode": settings.Mode = (ApplicationMode)Enum.Parse(typeof(ApplicationMode), args[++i], true); break;
                    case "--create-new": settings.CreateNew = true; break;
                    case "--book": settings.BookFile = args[++i]; break;
                    case "--scene": settings.Scene = args[++i]; break;
                    default: throw new ArgumentException("unknown argument " + args[i]);
                }
            }
            if (!settings.ApiUrl.EndsWith("/"))
                settings.ApiUrl += "/";
            return settings;
        }
    }
}
