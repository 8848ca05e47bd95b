using UnityEngine;

namespace Jalnolin.Host
{
    /// <summary>
    /// The scene builders, registered under the names the code loads. Engine scene files are not
    /// written: each builder creates its scene's root objects with the project's components, and
    /// the engine wires their references as a scene would.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The first scene Unity loads (build index 0); the code never names it.
        /// </summary>
        public const string Boot = "boot";

        public static HostSettings Settings;

        public static void Register(HostSettings settings)
        {
            Settings = settings;
            EngineHost.RegisterScene(Boot, BuildBoot);
            EngineHost.RegisterScene(BookPlayer, () => BuildPlayer(true));
            EngineHost.RegisterScene(PlayerMain, () => BuildPlayer(false));
            EngineHost.RegisterScene(VrPlayerModule, BuildVrModule);
            EngineHost.RegisterScene(PlayerStandalone, BuildPlayerStandalone);
            foreach (string environment in Environments)
                EngineHost.RegisterScene(environment + "-env", () => BuildEnvironment(environment));
            EngineHost.RegisterScene(Login, BuildLogin);
            EngineHost.RegisterScene(AuthCreate, BuildAuthCreate);
            EngineHost.RegisterScene(BookAuth, BuildBookAuth);
            EngineHost.RegisterScene(ColorPickerDemo, BuildColorPickerDemo);
        }
    }
}
