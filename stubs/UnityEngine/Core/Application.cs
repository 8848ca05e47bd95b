// Stands in for Unity's Application, Screen, Cursor and CursorMode. Paths, product name and screen size come from
// EngineHost; Quit sets EngineHost.QuitRequested; OpenURL prints the address (when EngineHost.EchoLog) and records
// it in EngineHost.OpenedUrls; the cursor is not drawn here.
using System;

namespace UnityEngine
{
    public class Application
    {
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }

        public static string dataPath { get { return EngineHost.DataPath; } }

        public static string productName { get { return EngineHost.ProductName; } }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            if (EngineHost.EchoLog)
                Console.WriteLine("OpenURL: " + url);
            Engine.s_OpenedUrls.Add(url);
        }
    }

    public sealed class Screen
    {
        public static int width { get { return EngineHost.ScreenWidth; } }

        public static int height { get { return EngineHost.ScreenHeight; } }

        public static bool fullScreen { get; set; }
    }

    public class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }
}
