/*
 * Exercises library code by itself, outside any program scene. It covers colour and style
 * templates applied through helper components, the colour picker demo scene, a coroutine-driven
 * state machine, a file cache, and utilities for persistent files. The theming tests build small
 * GameObject trees with Build, set private serialized fields by name with Build.Set, and then call
 * the apply method on every helper found under the root. Most tests begin from a fresh engine
 * through EngineHost.Reset or TestHost.Start. RunFrames and RunFor then advance time so that
 * coroutines and per-frame updates can run.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnolin.Host;
using LanneTra.Utils;
using Omega.UI.Coloring;
using Omega.UI.Style;
using synenex.StateMachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalnolin.Tests
{
    /// <summary>
    /// Libraries with no caller in the program: UI theming, the colour picker demo, the state
    /// machine, and the caching and file utilities.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Four distinct opaque colours, so each assertion shows which template field reached which
        /// graphic.
        /// </summary>
        private static readonly Color Red = new Color(1f, 0f, 0f, 1f);
        private static readonly Color Green = new Color(0f, 1f, 0f, 1f);
        private static readonly Color Blue = new Color(0f, 0f, 1f, 1f);
        private static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1f);

        /// <summary>
        /// Adds a named child under root holding an Image plus the requested component, and returns
        /// that component so the caller can set its fields. The Image is the graphic the helper is
        /// expected to colour.
        /// </summary>
        private static T Themed<T>(GameObject root, string name) where T : Component
        {
            GameObject child = Build.Child(root, name);
            child.AddComponent<Image>();
            return child.AddComponent<T>();
        }

        [Fact]
        public void ColorTemplateColoursThePanelsFieldsSlidersAndButtonsGiven()
        {
            EngineHost.Reset();
            // Only the six fields set here are checked; all others keep their defaults.
            var template = ScriptableObject.CreateInstance<ColorTemplate>();
            Build.Set(template, "panelBackgroundColor", Grey);
            Build.Set(template, "fieldOutlineColor", Blue);
            Build.Set(template, "sliderHandleColor", Green);
            Build.Set(template, "buttonTintBaseColor", Red);
            Build.Set(template, "buttonTintPressedColor", Blue);
            Build.Set(template, "panelFontColor", Red);
            var root = new GameObject("window");
            Themed<ColoringPanelBackgroundColorHelper>(root, "panel");
            Themed<ColoringFieldOutlineColorHelper>(root, "field");
            Themed<ColoringSliderHandleColorHelper>(root, "handle");
            // The button gets an Image for its base tint and a Button whose ColorBlock receives
            // the pressed colour.
            Button button = Build.Button(root, "ok");
            button.gameObject.AddComponent<Image>();
            button.gameObject.AddComponent<ColoringButtonTintColorHelper>();
            // A helper whose graphic is set in the inspector colours that one, not its own.
            Text label = button.GetComponentInChildren<Text>();
            // The caption helper's graphic field points at the button's label, so the label turns
            // red. The caption's own Image stays uncoloured, as the last assert checks.
            Build.Set(Themed<ColoringPanelFontColorHelper>(root, "caption"), "graphic", label);

            // GetComponentsInChildren also returns components on the root itself, so every helper
            // in the tree is found.
            foreach (ColoringHelper helper in root.transform.GetComponentsInChildren<ColoringHelper>())
                helper.ApplyColorTemplate(template);

            Assert.Equal(Grey, EngineHost.Find("window/panel").GetComponent<Image>().color);
            Assert.Equal(Blue, EngineHost.Find("window/field").GetComponent<Image>().color);
            Assert.Equal(Green, EngineHost.Find("window/handle").GetComponent<Image>().color);
            Assert.Equal(Red, button.GetComponent<Image>().color);
            // Button.colors returns a copy of the struct, so this passes only if the helper
            // assigned a whole ColorBlock back to the button.
            Assert.Equal(Blue, button.colors.pressedColor);
            Assert.Equal(Red, label.color);
            Assert.NotEqual(Red, EngineHost.Find("window/caption").GetComponent<Image>().color);
        }

        [Fact]
        public void StyleTemplateStylesTheFullScreenPanelAndTheOkAndCancelButtons()
        {
            EngineHost.Reset();
            // One sprite serves as the panel background and as the cancel button's sprite.
            // Assert.Same checks that this exact instance was assigned, not merely an equal one.
            Sprite background = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            // The footer template nests inside the panel template, and the ok and cancel templates
            // nest inside the buttons template. Each helper reads its part from the one
            // UiStyleTemplate.
            var footer = new UiStyleContainerTemplate();
            Build.Set(footer, "m_BackgroundColor", Grey);
            Build.Set(footer, "m_FontColor", Blue);
            var panel = new UiStyleFullScreenPanelTemplate();
            Build.Set(panel, "m_BackgroundImage", background);
            Build.Set(panel, "m_LeftPanelOverlayColor", Green);
            Build.Set(panel, "m_RightPanelColor", Red);
            Build.Set(panel, "m_TitleColor", Blue);
            Build.Set(panel, "m_RightPanelFooter", footer);
            var ok = new UiStyleButtonTemplate();
            Build.Set(ok, "m_Color", Green);
            Build.Set(ok, "m_TextColor", Red);
            var cancel = new UiStyleButtonTemplate();
            Build.Set(cancel, "m_Sprite", background);
            Build.Set(cancel, "m_Color", Red);
            Build.Set(cancel, "m_TextColor", Green);
            var buttons = new UiStyleButtonsTempltate();
            Build.Set(buttons, "m_OK", ok);
            Build.Set(buttons, "m_Cancel", cancel);
            var template = ScriptableObject.CreateInstance<UiStyleTemplate>();
            Build.Set(template, "m_FullScreenPanel", panel);
            Build.Set(template, "m_Buttons", buttons);

            var root = new GameObject("dialog");
            var panelHelper = root.AddComponent<UiStyleFullScreenPanelHelper>();
            Build.Set(panelHelper, "m_BackgroundImage", Build.Add<Image>(root, "background"));
            Build.Set(panelHelper, "m_LeftPanelOverlayImage", Build.Add<Image>(root, "left"));
            Build.Set(panelHelper, "m_RightPanelImage", Build.Add<Image>(root, "right"));
            Build.Set(panelHelper, "m_TitleText", Build.Add<Text>(root, "title"));
            Image footerImage = Build.Add<Image>(root, "footer");
            // The footer label sits two levels below the footer image, so its font colour must
            // reach a grandchild Text, not only a direct child.
            Text footerText = Build.Add<Text>(Build.Child(footerImage.gameObject, "row"), "label");
            Build.Set(panelHelper, "m_RightPanelFooterImage", footerImage);
            Button okButton = Build.Button(root, "ok");
            okButton.gameObject.AddComponent<Image>();
            // m_ButtonType is left unset here, and the asserts show this button styled from m_OK.
            okButton.gameObject.AddComponent<UiStyleButtonHelper>();
            Button cancelButton = Build.Button(root, "cancel");
            cancelButton.gameObject.AddComponent<Image>();
            Build.Set(cancelButton.gameObject.AddComponent<UiStyleButtonHelper>(), "m_ButtonType", UiStyleButtonHelper.ButtonType.Cancel);

            foreach (UiStyleHelper helper in root.transform.GetComponentsInChildren<UiStyleHelper>())
                helper.ApplyStyle(template);

            Assert.Same(background, EngineHost.Find("dialog/background").GetComponent<Image>().sprite);
            Assert.Equal(Green, EngineHost.Find("dialog/left").GetComponent<Image>().color);
            Assert.Equal(Red, EngineHost.Find("dialog/right").GetComponent<Image>().color);
            Assert.Equal(Blue, EngineHost.Find("dialog/title").GetComponent<Text>().color);
            Assert.Equal(Grey, footerImage.color);
            Assert.Equal(Blue, footerText.color);
            Assert.Equal(Green, okButton.GetComponent<Image>().color);
            Assert.Equal(Red, okButton.GetComponentInChildren<Text>().color);
            Assert.Equal(Red, cancelButton.GetComponent<Image>().color);
            Assert.Same(background, cancelButton.GetComponent<Image>().sprite);
            Assert.Equal(Green, cancelButton.GetComponentInChildren<Text>().color);
        }

        [Fact]
        public void ColourPickerDemoFollowsThePickerAndTiltsTowardTheMouse()
        {
            // A random folder under the temp path gives this host its own data directory.
            string data = Path.Combine(Path.GetTempPath(), "jalnolin-demo-" + Path.GetRandomFileName());
            // --scene loads the demo scene directly, so Login never appears.
            new Host.Host(HostSettings.Parse(new[] { "--api", "http://127.0.0.1:9/", "--data", data, "--scene", "color-picker-demo" })).Start();
            Assert.Null(EngineHost.Find("Login"));
            var picker = EngineHost.Find("Canvas/Picker").GetComponent<ColorPicker>();
            Image swatch = EngineHost.Find("Canvas/Swatch").GetComponent<Image>();
            Renderer renderer = EngineHost.Find("Canvas/Tester").GetComponent<ColorPickerTester>().renderer;
            // The swatch and the tester's material both start red. They follow CurrentColor as
            // soon as it is set, with no frame run in between.
            Assert.Equal(Red, swatch.color);
            Assert.Equal(Red, renderer.material.color);

            picker.CurrentColor = Blue;
            Assert.Equal(Blue, swatch.color);
            Assert.Equal(Blue, renderer.material.color);

            // The mouse far past the top right corner tilts the window by its full range, no more.
            Transform window = EngineHost.Find("Canvas/Window").transform;
            // Three times the screen size lies far outside it, which shows the tilt is clamped.
            // After 5 s, x settles at -3 degrees (357 as an euler angle) and y at 5.
            EngineHost.MousePosition = new Vector3(Screen.width * 3f, Screen.height * 3f, 0f);
            EngineHost.RunFor(5f);
            Vector3 tilt = window.localRotation.eulerAngles;
            Assert.Equal(360f - 3f, tilt.x, 1);
            Assert.Equal(5f, tilt.y, 1);
            // At half width y returns to 0. Quarter height lies halfway from the centre to the
            // bottom, so x is 1.5, half the 3-degree range and opposite in sign to the top corner.
            EngineHost.MousePosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.25f, 0f);
            EngineHost.RunFor(5f);
            tilt = window.localRotation.eulerAngles;
            Assert.Equal(1.5f, tilt.x, 1);
            Assert.Equal(0f, tilt.y, 1);
        }

        /// <summary>
        /// None is never added as a state. It is the previous state reported on the first entry,
        /// and advancing to it throws.
        /// </summary>
        private enum Phase { None, Intro, Title, Play }

        /// <summary>
        /// Only supplies the MonoBehaviour that the StateMachine constructor takes.
        /// </summary>
        private class Machine : MonoBehaviour
        {
        }

        /// <summary>
        /// Logs each Enter and Exit together with the other state involved. When next is given,
        /// Enter asks the machine to advance straight away, which is how Intro moves on to Title.
        /// </summary>
        private class LoggingState : IState<Phase>
        {
            private readonly List<string> log;
            private readonly Phase? next;

            public LoggingState(Phase state, List<string> log, Phase? next = null)
            {
                State = state;
                this.log = log;
                this.next = next;
            }

            /// <summary>
            /// Never set in this file, yet Enter calls Advance on it, so the machine must fill it
            /// in before entering the state.
            /// </summary>
            public StateMachine<Phase> StateMachine { get; set; }

            public Phase State { get; private set; }

            public IEnumerator Enter(Phase previousState)
            {
                log.Add("enter " + State + " from " + previousState);
                if (next != null)
                    StateMachine.Advance(next.Value);
                yield break;
            }

            public IEnumerator Update()
            {
                yield return null;
            }

            public IEnumerator Exit(Phase nextState)
            {
                log.Add("exit " + State + " to " + nextState);
                yield break;
            }
        }

        [Fact]
        public void StateMachineEntersAndLeavesStatesAndRefusesABadTransition()
        {
            EngineHost.Reset();
            var log = new List<string>();
            var machine = new StateMachine<Phase>(new GameObject("machine").AddComponent<Machine>())
                .AddState(new LoggingState(Phase.Intro, log, Phase.Title))
                .AddState(new LoggingState(Phase.Title, log))
                .AddState(new LoggingState(Phase.Play, log));
            // GoBack with no history throws StateMachineException. Advancing to a state that was
            // never added throws KeyNotFoundException instead.
            Assert.Throws<StateMachineException>(() => machine.GoBack());
            Assert.Throws<KeyNotFoundException>(() => machine.Advance(Phase.None));

            // The intro moves on to the title as it is entered.
            machine.StartFrom(Phase.Intro);
            EngineHost.RunFrames(3);
            // Play is reached from Title, so GoBack returns to Title, not to Intro. In the log,
            // each exit comes before the entry that follows it.
            machine.Advance(Phase.Play);
            EngineHost.RunFrames(3);
            Assert.Equal(Phase.Play, machine.CurrentState);
            machine.GoBack();
            EngineHost.RunFrames(3);

            Assert.Equal(Phase.Title, machine.CurrentState);
            // After three frames the last Enter has finished and no transition is pending.
            Assert.False(machine.IsTransitioning);
            Assert.Equal(new[] { "enter Intro from None", "exit Intro to Title", "enter Title from Intro", "exit Title to Play", "enter Play from Title", "exit Play to Title", "enter Title from Play" }, log);
        }

        [Fact]
        public void CachedDataReadsBackWithAndWithoutAKeyAndAMissingFileCallsBack()
        {
            TestHost.Start();
            byte[] data = System.Text.Encoding.UTF8.GetBytes("page 1: once upon a time");
            CachingUtil plain = CachingUtil.Initialize();
            // keyed is given a key and a folder name, books; plain writes to the folder named
            // cache, as the directory reads below show.
            CachingUtil keyed = CachingUtil.Initialize("secret", "books");

            Assert.True(plain.CacheData("book/1.json", data));
            Assert.True(keyed.CacheData("book/1.json", data));

            Assert.Equal(data, plain.ReadFromCache("book/1.json"));
            Assert.Equal(data, keyed.ReadFromCache("book/1.json"));
            // Names are hashed; only the keyed cache's contents are encrypted.
            string[] plainFiles = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "cache"));
            string[] keyedFiles = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "books"));
            // The file on disk has a 32-character name rather than "book/1.json". The plain copy
            // holds the bytes unchanged.
            Assert.Equal(32, Path.GetFileName(plainFiles.Single()).Length);
            Assert.Equal(data, File.ReadAllBytes(plainFiles.Single()));
            Assert.NotEqual(data, File.ReadAllBytes(keyedFiles.Single()));
            int missing = 0;
            // A missing entry returns null and runs the callback exactly once.
            Assert.Null(plain.ReadFromCache("book/2.json", () => missing++));
            Assert.Equal(1, missing);
        }

        [Fact]
        public void PersistentFilesAreWrittenOnceAndAgainAfterAVersionChange()
        {
            TestHost.Start();
            // Returns the full path under persistentDataPath. A second call with other text leaves
            // the file as it was first written.
            string path = DirectoriesAndFilesUtil.CreatePersistentFile("dictionaries", "words.txt", "one\ntwo\nthree");
            Assert.Equal(Path.Combine(Application.persistentDataPath, "dictionaries", "words.txt"), path);
            DirectoriesAndFilesUtil.CreatePersistentFile("dictionaries", "words.txt", "changed");
            Assert.Equal("one\ntwo\nthree", File.ReadAllText(path));

            var lines = new List<string>();
            // ParseFileLineByLine is an iterator, and draining it with MoveNext runs it to the end
            // without a coroutine runner.
            IEnumerator parse = DirectoriesAndFilesUtil.ParseFileLineByLine(path, lines.Add);
            while (parse.MoveNext()) { }
            Assert.Equal(new[] { "one", "two", "three" }, lines);

            // After an update, each file is written again, not only the first.
            string rhymes = DirectoriesAndFilesUtil.CreatePersistentFile("dictionaries", "rhymes.txt", "moon spoon");
            string versionPath = Path.Combine(Application.persistentDataPath, Jalnolin.Common.Config.VersionFileName);
            // Any text other than the current version marks the persistent data as out of date.
            // The next writes then replace the existing files, and the version file ends up
            // holding Config.Version again.
            File.WriteAllText(versionPath, "an older version");
            DirectoriesAndFilesUtil.CreatePersistentFile("dictionaries", "words.txt", "new");
            DirectoriesAndFilesUtil.CreatePersistentFile("dictionaries", "rhymes.txt", "moon spoon noon");
            Assert.Equal("new", File.ReadAllText(path));
            Assert.Equal("moon spoon noon", File.ReadAllText(rhymes));
            Assert.Equal(Jalnolin.Common.Config.Version, File.ReadAllText(versionPath));
        }
    }
}
