/*
 * Drives book-auth's editing tools end to end against the fixture's server, and checks their
 * effect on element data, the stored book, the undo stack and what the screen shows. The
 * constructor narrows the sample data to one project with one episode, subscribes to
 * element-selected messages, starts the host in authoring mode and lowers the text limit. It then
 * signs in, opens the first project and waits until the editor and its sounds have loaded. Each
 * test sends path-based commands through host.Input, then reads the results from `selected`, from
 * private fields fetched with Build.Get, or from the JSON the server wrote. Dispose unsubscribes
 * before the base cleanup resets the engine, stops the server and deletes the data copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Host;
using Prime31.MessageKitLite;
using UnityEngine;
using Xunit;
using UiElement = Jalnolin.Authoring.Ui.Element;

namespace Jalnolin.Tests
{
    /// <summary>
    /// The editing tools of book-auth, on the stand-in server's sample book "Cover"
    /// (a front cover holding the image moon), with every sample asset in its episode.
    /// </summary>
    public class ToolsTests : ServerFixture, IMessageReceiver<UiElement>
    {
        /// <summary>
        /// Started in the constructor and used by every test; the base Dispose resets the engine it
        /// runs in.
        /// </summary>
        private readonly Host.Host host;
        /// <summary>
        /// Holds the last element announced by an ElementSelected message. Tests read it right
        /// after the input that selects, so it is only as current as the last message.
        /// </summary>
        private UiElement selected;

        /// <summary>
        /// Steps run in a fixed order: the JSON files are written first, so the lists fetched while
        /// signing in come from them. The observer is added before anything can be selected, and
        /// the limit is changed once Managers exists but before any text is typed.
        /// </summary>
        public ToolsTests()
        {
            // One episode, id 1, holds assets 1 to 4. The tests later expect the first image
            // thumbnail to be id 1 and the wind sound to be id 3.
            File.WriteAllText(Path.Combine(data, "episodes.json"), "[{\"Id\": 1, \"Title\": \"Cover\", \"State\": \"cover\", \"Assets\": [1, 2, 3, 4]}]");
            // The project's cover and only episode is episode 1, so each chooser that
            // ChooseFirstProject walks has a single entry.
            File.WriteAllText(Path.Combine(data, "projects.json"), "[{\"Id\": 1, \"Title\": \"The Fox and the Moon\", \"Cover\": 1, \"Episodes\": [1]}]");
            // Registration goes through the static MessageKitLite<UiElement>, so it is
            // process-wide; Dispose must remove it, or later tests would still write into this
            // instance.
            MessageKitLite<UiElement>.AddObserver((int)Events.ElementSelected, this);
            // Authoring mode makes ChooseFirstProject also click through the episode chooser.
            host = TestHost.Start(url, ApplicationMode.Authoring);
            // Reads Config's private configuration field and sets the limit to 40 characters. The
            // text test types 45 characters and expects the first 40 back: "The fox sees teh moon
            // over the forest to".
            var configuration = (Configuration)Build.Get(EngineHost.Find("Managers").GetComponent<Config>(), "configuration");
            configuration.TextEditorCharactersLimit = 40;
            host.SignIn();
            host.ChooseFirstProject();
            // Waits, up to 10 seconds, until the BookAuth root exists and AudioLibrary has sounds,
            // because the sound tests pick "wind" from a list filled from that library.
            Wait(() => EngineHost.Find("BookAuth") != null && AudioLibrary.Instance.Sounds.Count > 0);
            // Two further frames run before the first test input.
            EngineHost.RunFrames(2);
        }

        /// <summary>
        /// Removes the observer first, while this instance is still complete, then leaves engine
        /// reset, server stop and data deletion to the base.
        /// </summary>
        public override void Dispose()
        {
            MessageKitLite<UiElement>.RemoveObserver((int)Events.ElementSelected, this);
            base.Dispose();
        }

        /// <summary>
        /// The message type is not checked, because only ElementSelected is registered; each
        /// message overwrites the previous one.
        /// </summary>
        public void onMessageReceived(int messageType, UiElement payload)
        {
            selected = payload;
        }

        /// <summary>
        /// Fetches StateManager's private bookData on each call rather than caching it, so after an
        /// OK the tests see the object the editor now holds; the Same checks depend on this.
        /// </summary>
        private static Book Book()
        {
            return (Book)Build.Get(EngineHost.Find("Managers").GetComponent<StateManager>(), "bookData");
        }


        /// <summary>
        /// Returns false both when the object is missing and when it or any parent is inactive.
        /// </summary>
        private static bool Shown(string path)
        {
            GameObject found = EngineHost.Find(path);
            return found != null && found.activeInHierarchy;
        }

        /// <summary>
        /// There is no null check: if Find returns nothing, GetComponent is called on null, which
        /// throws and fails the test.
        /// </summary>
        private static T Get<T>(string path)
        {
            return EngineHost.Find(path).GetComponent<T>();
        }

        /// <summary>
        /// The image of the cover, selected.
        /// </summary>
        private UiElement SelectImage()
        {
            // Takes the first UiElement under the workspace spread whose data is an image. First
            // throws if there is none, which would fail any test that calls this.
            var image = EngineHost.Find("BookAuth/View/Workspace/Spread").transform.GetComponentsInChildren<UiElement>()
                .First(x => x.Data is Framework.Elements.Image);
            // Clicks the element through its full hierarchy path as built by PathOf.
            host.Input("click " + TestHost.PathOf(image));
            // The click must raise ElementSelected for this same element; callers then rely on
            // `selected` being the image.
            Assert.Same(image, selected);
            return image;
        }

        private void Undo()
        {
            // Menu opens Edit only when its contents are hidden, so repeated Undo calls do not
            // toggle the menu shut.
            host.Menu("Edit", "undoButton");
        }

        [Fact]
        public void TextIsEditedWithinTheLimitStyledAndSpellChecked()
        {
            // Creating a text raises ElementSelected, so `selected` is the new text element.
            host.Menu("Create", "createTextButton");
            UiElement element = selected;
            // The element is clicked twice; after the second click the text editor is expected to
            // be open.
            host.Input("click " + TestHost.PathOf(element));
            host.Input("click " + TestHost.PathOf(element));
            Assert.True(Shown("BookAuth/UI/TextEditor"));

            var field = Get<Jalnolin.Authoring.Ui.CustomInputField>("BookAuth/UI/TextEditor/inputField");
            // The typed line is 45 characters long and the field keeps 40 of them, as the next
            // assert shows.
            host.Input("type BookAuth/UI/TextEditor/inputField The fox sees teh moon over the forest tonight");
            Assert.Equal("The fox sees teh moon over the forest to", field.text);
            // One second of frames passes before the preview is read: the preview marks the
            // misspelt "teh" and must not mark "fox".
            EngineHost.RunFor(1);
            string preview = Get<TMPro.TextMeshProUGUI>("BookAuth/UI/TextEditor/previewText").text;
            Assert.Contains("<mark=#ff000033>teh</mark>", preview);
            Assert.DoesNotContain("<mark=#ff000033>fox</mark>", preview);
            // A word short of its last letter is corrected to the word.
            Assert.Equal("forest", SpellChecker.Spelling.Correct("fores", out _));

            // The person selects "fox", makes it bold, selects it again and colours it red.
            host.Input("select BookAuth/UI/TextEditor/inputField 4 7");
            // A selection from 4 to 7 covers "fox" (characters 4, 5 and 6), which bold wraps in b
            // tags.
            host.Input("click BookAuth/UI/TextEditor/FontStyler/boldButton");
            Assert.StartsWith("The <b>fox</b> sees", field.text);
            // "The <b>" is 7 characters long, so after bold the word "fox" sits at 7 to 10, and
            // this selects it again.
            host.Input("select BookAuth/UI/TextEditor/inputField 7 10");
            host.Input("click BookAuth/UI/TextEditor/FontStyler/colorButton");
            host.Input("type BookAuth/UI/ColorPickerWindow/colorPicker/hexField #FF0000");
            // The colour goes inside the bold tags. Tags count toward the limit: 4 + 3 + 17 + 3 +
            // 8 + 4 + 1 = 40, so only the space after the closing b tag is left.
            host.Input("click BookAuth/UI/ColorPickerWindow/okButton");
            // The tags count against the limit too, so the end of the text is cut.
            Assert.Equal("The <b><color=#FF0000FF>fox</color></b> ", field.text);
            // The colour clears the selection, so bold has nothing to wrap.
            host.Input("click BookAuth/UI/TextEditor/FontStyler/boldButton");
            // The text is unchanged after the second bold click, which shows the colour OK left no
            // selection.
            Assert.Equal("The <b><color=#FF0000FF>fox</color></b> ", field.text);
            // A selection from the first character is styled too.
            host.Input("select BookAuth/UI/TextEditor/inputField 0 3");
            // Italics on characters 0 to 3 wrap "The" at the very start of the text.
            host.Input("click BookAuth/UI/TextEditor/FontStyler/italicsButton");
            Assert.StartsWith("<i>The</i> <b>", field.text);
            // OK closes the editor and writes the field's text, tags included, into the element's
            // DisplayedText.
            host.Input("click BookAuth/UI/TextEditor/okButton");

            Assert.False(Shown("BookAuth/UI/TextEditor"));
            Assert.Equal(field.text, ((Framework.Elements.Text)element.Data).DisplayedText);
        }

        [Fact]
        public void ToolbarsFormatTextImagesAndVideosUndoably()
        {
            // The new text element is selected, so the text toolbar applies to it.
            host.Menu("Create", "createTextButton");
            var text = (Framework.Elements.Text)selected.Data;
            // The size is read from the element's graphic before the toolbar changes it.
            float size = selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Text>().FontSize;
            host.Input("click BookAuth/Toolbar/TextToolbar/increaseFontSizeButton");
            host.Input("click BookAuth/Toolbar/TextToolbar/boldToggle");
            // One click adds exactly Config.FontSizeStep to the size.
            Assert.Equal(size + Config.FontSizeStep, selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Text>().FontSize);
            Assert.True(selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Text>().IsBold);
            // The undo stack runs last change first, so the first undo reverts bold and the second
            // reverts the size.
            Undo();
            Assert.False(selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Text>().IsBold);
            Undo();
            Assert.Equal(size, selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Text>().FontSize);
            host.Input("click BookAuth/Toolbar/TextToolbar/fontChooser");
            // The item is addressed by the dropdown's generated name, built from its index and
            // label.
            host.Input("click BookAuth/Toolbar/TextToolbar/fontChooser/Dropdown List/Item 1: LiberationSans SDF");
            Assert.Equal("LiberationSans SDF", selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Text>().FontName);
            host.Input("click BookAuth/Toolbar/TextToolbar/outlineOptionsToggle");
            host.Input("click BookAuth/Toolbar/TextToolbar/outlineOptionsPopup/colorButton");
            host.Input("type BookAuth/UI/ColorPickerWindow/colorPicker/hexField #00FF00");
            host.Input("click BookAuth/UI/ColorPickerWindow/okButton");
            // Hex #00FF00 becomes Color(0, 1, 0, 1).
            Assert.Equal(new Color(0f, 1f, 0f, 1f), selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Text>().OutlineColor);
            // Each offset slider commits with the other axis kept.
            host.Input("click BookAuth/Toolbar/TextToolbar/shadowOptionsToggle");
            host.Input("type BookAuth/Toolbar/TextToolbar/shadowOptionsPopup/xOffsetSlider/textInput 0.5");
            host.Input("type BookAuth/Toolbar/TextToolbar/shadowOptionsPopup/yOffsetSlider/textInput 0.3");
            // X typed first and Y second: the pair (0.5, 0.3) shows that committing Y did not
            // reset X.
            Assert.Equal(new Vector2(0.5f, 0.3f), selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Text>().ShadowOffset);

            // The text colour: OK is undone; opened again, the picker starts on the confirmed
            // colour, and closing it or choosing another element rolls the preview back.
            var shown = selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Text>();
            // The colour before any change; the undo below must return to it.
            Color before = shown.Color;
            host.Input("click BookAuth/Toolbar/TextToolbar/colorButton");
            host.Input("type BookAuth/UI/ColorPickerWindow/colorPicker/hexField #FF0000");
            host.Input("click BookAuth/UI/ColorPickerWindow/okButton");
            // The picker is opened again and green is typed, then closed without OK.
            host.Input("click BookAuth/Toolbar/TextToolbar/colorButton");
            host.Input("type BookAuth/UI/ColorPickerWindow/colorPicker/hexField #00FF00");
            host.Input("click BookAuth/UI/ColorPickerWindow/closeButton");
            // Closing rolled back the green preview, so the confirmed red stays.
            Assert.Equal(Color.red, shown.Color);
            // One undo reverts the OK'd red; the cancelled green left no step behind.
            Undo();
            Assert.Equal(before, shown.Color);
            // Green is left previewing in an open picker when the image is selected next.
            host.Input("click BookAuth/Toolbar/TextToolbar/colorButton");
            host.Input("type BookAuth/UI/ColorPickerWindow/colorPicker/hexField #00FF00");

            UiElement image = SelectImage();
            // Choosing another element rolled the text's preview back to its colour before.
            Assert.Equal(before, shown.Color);
            var imageData = (Framework.Elements.Image)image.Data;
            host.Input("click BookAuth/Toolbar/ImageToolbar/mirrorHorizontallyToggle");
            // Flip is a set of flags, so the mask tests only the horizontal bit.
            Assert.Equal(Framework.Elements.Image.FlipTypes.Horizontal, imageData.Flip & Framework.Elements.Image.FlipTypes.Horizontal);
            Undo();
            Assert.Equal((Framework.Elements.Image.FlipTypes)0, imageData.Flip & Framework.Elements.Image.FlipTypes.Horizontal);
            host.Input("click BookAuth/Toolbar/ImageToolbar/mirrorVerticallyToggle");
            // After the horizontal flip is undone, the vertical one is the only flag set, so Flip
            // equals Vertical exactly.
            Assert.Equal(Framework.Elements.Image.FlipTypes.Vertical, imageData.Flip);
            Undo();
            Assert.Equal((Framework.Elements.Image.FlipTypes)0, imageData.Flip);
            // A value typed into a popup is undone back to the one committed before it.
            float rotation = imageData.Rotation;
            // The rotation popup is opened, 45 is typed, and a single undo must bring back the
            // rotation read before.
            host.Input("click BookAuth/Toolbar/ImageToolbar/rotateToggle");
            host.Input("type BookAuth/Toolbar/ImageToolbar/rotationPopup/floatSlider/textInput 45");
            Undo();
            Assert.Equal(rotation, imageData.Rotation);

            host.Menu("Create", "createVideoButton");
            // Thumbnails appear asynchronously, so the test waits for one before clicking it.
            Wait(() => Shown("BookAuth/UI/VideoSelector/container/thumbnailPrefab(Clone)"));
            host.Input("click BookAuth/UI/VideoSelector/container/thumbnailPrefab(Clone)");
            host.Input("click BookAuth/UI/VideoSelector/okButton");
            // OK on the video selector creates a video element and selects it.
            var video = (Framework.Elements.Video)selected.Data;
            host.Input("click BookAuth/Toolbar/VideoToolbar/loopToggle");
            // A non-number in the start time opens the error dialog, which is dismissed.
            host.Input("type BookAuth/Toolbar/VideoToolbar/startTimeField x");
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            Assert.True(selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Video>().IsLoop);
            // Volume is read before the popup changes it, for the undo check below.
            float volume = video.Volume;
            host.Input("click BookAuth/Toolbar/VideoToolbar/volumePopupToggle");
            host.Input("type BookAuth/Toolbar/VideoToolbar/volumeChooser/floatSlider/textInput 0.5");
            Undo();
            Assert.Equal(volume, video.Volume);
            // Autoplay is toggled on and undone at once, leaving loop as the newest step.
            host.Input("click BookAuth/Toolbar/VideoToolbar/autoplayToggle");
            Assert.True(video.Autoplay);
            Undo();
            Assert.False(video.Autoplay);
            Assert.True(video.Loop);
            // This undo removes the loop. That proves the rejected start time added no undo step;
            // otherwise this undo would have reverted it and IsLoop would still be true.
            Undo();
            Assert.False(selected.Graphic.GetComponent<Jalnolin.Authoring.Ui.Video>().IsLoop);
        }

        [Fact]
        public void AVideosTypedWidthAndHeightAreKeptShownAndUndone()
        {
            host.Menu("Create", "createVideoButton");
            Wait(() => Shown("BookAuth/UI/VideoSelector/container/thumbnailPrefab(Clone)"));
            // A reference to the thumbnail is kept, because Unity's == reports a destroyed object
            // as null; the wait below uses this to see the list rebuilt.
            var thumbnail = EngineHost.Find("BookAuth/UI/VideoSelector/container/thumbnailPrefab(Clone)");
            host.Input("click BookAuth/UI/VideoSelector/container/thumbnailPrefab(Clone)");
            // Redrawn, the list keeps the chosen video for OK.
            host.Input("click BookAuth/UI/VideoSelector/refreshButton");
            // Waits until the old thumbnail is gone and a new one is shown.
            Wait(() => thumbnail == null && Shown("BookAuth/UI/VideoSelector/container/thumbnailPrefab(Clone)"));
            host.Input("click BookAuth/UI/VideoSelector/okButton");
            UiElement element = selected;
            var video = (Framework.Elements.Video)element.Data;
            var width = Get<UnityEngine.UI.InputField>("BookAuth/Toolbar/VideoToolbar/widthField");
            var height = Get<UnityEngine.UI.InputField>("BookAuth/Toolbar/VideoToolbar/heightField");
            // A new video's width field starts at the default resolution's x.
            Assert.Equal(Config.DefaultVideoResolution.x.ToString(), width.text);
            host.Input("type BookAuth/Toolbar/VideoToolbar/widthField x");
            // A non-number width opens the error dialog with this message.
            Assert.Equal("The video width could not be read.", TestHost.Text("Persistent/ErrorDialog/message"));
            host.Input("click Persistent/ErrorDialog/cancelButton");

            // Width and height are committed one after the other, as two separate undo steps.
            host.Input("type BookAuth/Toolbar/VideoToolbar/widthField 640");
            host.Input("type BookAuth/Toolbar/VideoToolbar/heightField 360");
            Assert.Equal(new Vector2(640, 360), video.VideoSize);
            // Only the height commit is undone: the size goes back to 640 by the default height.
            Undo();
            Assert.Equal(new Vector2(640, Config.DefaultVideoResolution.y), video.VideoSize);

            // Chosen again, the toolbar shows the element's size.
            host.Input("click BookAuth/View/Workspace");
            host.Input("click " + TestHost.PathOf(element));
            Assert.Equal("640", width.text);
            // The height field shows the undone value, not the 360 that was last typed.
            Assert.Equal(Config.DefaultVideoResolution.y.ToString(), height.text);
        }

        [Fact]
        public void CancelKeepsTheBooksFontStyleAndTheBookBackgroundIsKeptAfterThePagesOverrideWasOff()
        {
            host.Menu("View", "backgroundToolbarButton");
            // The font object and its size are saved, so the cancel checks can compare identity
            // and value.
            var font = Book().Settings.Font;
            float size = font.FontSize;
            host.Input("click BookAuth/BackgroundToolbar/bookFontStyleButton");
            host.Input("type BookAuth/UI/FontStyleDialog/sizeChooser/inputField 30");
            host.Input("click BookAuth/UI/FontStyleDialog/italicsToggle");
            // The size and italics edits are cancelled.
            host.Input("click BookAuth/UI/FontStyleDialog/cancelButton");
            // Cancel left the same font object in place, not an edited copy.
            Assert.Same(font, Book().Settings.Font);
            Assert.Equal(size, font.FontSize);
            Assert.Equal((TMPro.FontStyles)0, font.Style & TMPro.FontStyles.Italic);
            // Opened again, the edits are there only for OK.
            host.Input("click BookAuth/BackgroundToolbar/bookFontStyleButton");
            // Reopened, the dialog shows the stored size and not the cancelled 30.
            Assert.Equal(size.ToString(), Get<UnityEngine.UI.InputField>("BookAuth/UI/FontStyleDialog/sizeChooser/inputField").text);
            host.Input("type BookAuth/UI/FontStyleDialog/sizeChooser/inputField 30");
            // This time OK stores the typed size.
            host.Input("click BookAuth/UI/FontStyleDialog/okButton");
            Assert.Equal(30, Book().Settings.Font.FontSize);

            // The page's override switched off: the page takes the book's background.
            host.Input("click BookAuth/BackgroundToolbar/pageBackgroundButton");
            // With the override toggle switched off, OK clears the page's background, so the page
            // uses the book's.
            host.Input("click BookAuth/UI/ImageSelector/overrideDefaultsToggle");
            host.Input("click BookAuth/UI/ImageSelector/okButton");
            Assert.Null(Book().Spreads[0].RightPage.Settings.Value.Background);
            // The book's own dialog hides the toggle, which then does not decide.
            host.Input("click BookAuth/BackgroundToolbar/bookBackgroundButton");
            // The book dialog hides the override toggle, so the page's earlier choice cannot
            // affect this OK.
            Assert.False(Shown("BookAuth/UI/ImageSelector/overrideDefaultsToggle"));
            Wait(() => Shown("BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)"));
            host.Input("click BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)");
            host.Input("click BookAuth/UI/ImageSelector/okButton");
            // The first thumbnail is the image with asset id 1.
            Assert.Equal(1, Book().Settings.Background.Value.ImageId);
            // Three frames run after the change, then the log must contain no exception line.
            EngineHost.RunFrames(3);
            Assert.DoesNotContain(EngineHost.Log, x => x.StartsWith("Exception:"));
        }

        [Fact]
        public void ASoundIsAttachedFromTheInsertMenuAndRemovedFromTheToolbar()
        {
            UiElement image = SelectImage();
            // The Insert menu opens the sound selector for the selected image.
            host.Menu("Insert", "insertSoundButton");
            Assert.True(Shown("BookAuth/UI/SoundSelector"));
            // Rows are named after the sound and appear asynchronously; the test waits for the
            // wind row.
            Wait(() => Shown("BookAuth/UI/SoundSelector/container/wind"));
            host.Input("click BookAuth/UI/SoundSelector/container/wind");
            host.Input("click BookAuth/UI/SoundSelector/okButton");
            // Wind is asset 3 in the episode written by the constructor.
            Assert.Equal(3, image.Data.SoundId);

            // The page toolbar's sound display reopens the selector on the attached sound.
            host.Input("click BookAuth/Toolbar/PageToolbar/soundDisplay");
            host.Input("click BookAuth/UI/SoundSelector/removeButton");
            // Removal asks for confirmation, and the sound is cleared only after the alert's OK.
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.Null(image.Data.SoundId);
        }

        [Fact]
        public void AnAnimationOfTwoKeyframesIsPreviewedAndWritten()
        {
            UiElement image = SelectImage();
            host.Menu("Insert", "insertAnimationButton");
            Assert.True(Shown("BookAuth/UI/AnimationPanel"));
            // A single add leaves two keyframes, each shown as a ghost element in the spread.
            host.Input("click BookAuth/UI/AnimationPanel/addKeyframeButton");
            EngineHost.RunFrames(2);
            var ghosts = EngineHost.Find("BookAuth/View/Workspace/Spread/dummyElementContainer").transform.GetComponentsInChildren<Jalnolin.Authoring.Ui.AnimationDummyElement>();
            Assert.Equal(2, ghosts.Length);
            // The second ghost: both have the same name.
            float x = ghosts[1].transform.localPosition.x;
            // The ghosts share one name, so [2] (counting from 1) picks the second one; the drag
            // moves it 40 units right.
            host.Input("drag BookAuth/View/Workspace/Spread/dummyElementContainer/DummyElement(Clone)[2] 40 0");
            // The duration typed here sets the second keyframe's step to 2 seconds.
            host.Input("type BookAuth/UI/AnimationPanel/keyframePanel/durationInput/inputField 2");
            // A number below the least is taken as the least.
            host.Input("type BookAuth/UI/AnimationPanel/keyframePanel/delayInput/inputField -1");
            // Delay is clamped: -1 is stored as 0.
            Assert.Equal(0, image.Data.Animation.Keyframes[1].Delay);
            // The preview plays the second step on its ghost, from the first keyframe to the second.
            var steps = image.Data.Animation.Keyframes;
            host.Input("click BookAuth/UI/AnimationPanel/keyframePanel/previewAnimationButton");
            // After one second of a two-second step, the ghost must be at least one unit inside
            // the two keyframes' X positions, so it is moving and not already at either end.
            EngineHost.RunFor(1);
            float moving = EngineHost.Find("BookAuth/View/Workspace/Spread/dummyElementContainer").transform.GetComponentsInChildren<Jalnolin.Authoring.Ui.AnimationDummyElement>()[1].transform.localPosition.x;
            Assert.InRange(moving, steps[0].Position.X + 1, steps[1].Position.X - 1);
            // Closing the panel keeps the keyframes on the element.
            host.Input("click BookAuth/UI/AnimationPanel/closeButton");

            Framework.Animation animation = image.Data.Animation;
            Assert.Equal(2, animation.Keyframes.Count);
            Assert.Equal(2, animation.Keyframes[1].Duration);
            Assert.True(animation.Keyframes[1].Position.X > x);

            // A copy's keyframes are its own: saved, the original's and the copy's are each stored in millimetres.
            SelectImage();
            // Copy and paste leave two animated images on the page.
            host.Menu("Edit", "copyButton");
            host.Menu("Edit", "pasteButton");
            host.Menu("Edit", "saveButton");
            // Save ends with the error dialog open; the test waits for it and cancels it before
            // reading the file.
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            // Reads the book JSON written under the server's data folder. Lists appear as $values
            // arrays, and the path collects every element of every page of the first spread whose
            // Animation has content.
            var animated = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(data, "books", "1.json")))
                .SelectTokens("Spreads.$values[0].Pages.$values[*].Elements.$values[*]").Where(e => e["Animation"].HasValues).ToList();
            // Two animated elements are expected: the original and the pasted copy.
            Assert.Equal(2, animated.Count);
            // Each stored Y is the in-memory Y divided by Config.MmToAuthoringCanvasUnits,
            // compared to three decimal places. For example, a factor of 2 turns Y = 100 into 50
            // in the file.
            Assert.All(animated, e => Assert.Equal(animation.Keyframes[0].Position.Y / Config.MmToAuthoringCanvasUnits,
                (float)e["Animation"]["Keyframes"]["$values"][0]["Position"]["Y"], 3));

            SelectImage();
            // The animation display reopens the panel, whose delete asks for confirmation through
            // the alert.
            host.Input("click BookAuth/Toolbar/PageToolbar/animationDisplay");
            host.Input("click BookAuth/UI/AnimationPanel/deleteButton");
            Assert.True(TestHost.Open("Persistent/AlertDialog"));
            host.Input("click Persistent/AlertDialog/okButton");
            // After the alert's OK, the element has no animation at all.
            Assert.Null(image.Data.Animation);
        }

        [Fact]
        public void DeletingTheSelectedKeyframeLeavesNoneSelectedAndTheNextIsAddedAndPreviewed()
        {
            UiElement image = SelectImage();
            host.Menu("Insert", "insertAnimationButton");
            host.Input("click BookAuth/UI/AnimationPanel/addKeyframeButton");
            // Deleting the second keyframe view, the selected one after the add, leaves no
            // keyframe selected, so the keyframe panel must be hidden.
            host.Input("click BookAuth/UI/AnimationPanel/container/KeyframeView(Clone)[2]/deleteKeyframeButton");
            EngineHost.RunFrames(2);
            Assert.False(Shown("BookAuth/UI/AnimationPanel/keyframePanel"));
            // The ghost left is dragged and dropped, which selects it; its thumbnail clears that.
            host.Input("drag BookAuth/View/Workspace/Spread/dummyElementContainer/DummyElement(Clone) 40 0");
            Assert.True(Shown("BookAuth/UI/AnimationPanel/keyframePanel"));
            // Clicking the keyframe's thumbnail clears that selection.
            host.Input("click BookAuth/UI/AnimationPanel/container/KeyframeView(Clone)");

            host.Input("click BookAuth/UI/AnimationPanel/addKeyframeButton");
            EngineHost.RunFrames(2);
            // The header reads "Keyframe 1" for the keyframe just added.
            Assert.Equal("Keyframe 1", TestHost.Text("BookAuth/UI/AnimationPanel/keyframePanel/header"));
            host.Input("click BookAuth/UI/AnimationPanel/keyframePanel/previewAnimationButton");
            EngineHost.RunFor(1);
            host.Input("click BookAuth/UI/AnimationPanel/closeButton");
            // After the delete and a new add, the image again has two keyframes.
            Assert.Equal(2, image.Data.Animation.Keyframes.Count);

            // After the title's animation is left with no keyframe and reopened, the image's are listed.
            host.Input("click BookAuth/View/Workspace/Spread/RightPage/elementContainer/Text 1");
            host.Menu("Insert", "insertAnimationButton");
            // The title's only keyframe is deleted and the panel closed, leaving that animation
            // with no keyframes; it is then opened and closed again.
            host.Input("click BookAuth/UI/AnimationPanel/container/KeyframeView(Clone)/deleteKeyframeButton");
            host.Input("click BookAuth/UI/AnimationPanel/closeButton");
            host.Menu("Insert", "insertAnimationButton");
            host.Input("click BookAuth/UI/AnimationPanel/closeButton");
            SelectImage();
            host.Input("click BookAuth/Toolbar/PageToolbar/animationDisplay");
            EngineHost.RunFrames(2);
            // On the image, the panel lists two keyframe views, one per keyframe, with nothing
            // left over from the title.
            Assert.Equal(2, EngineHost.Find("BookAuth/UI/AnimationPanel/container").transform.childCount);
            Assert.DoesNotContain(EngineHost.Log, x => x.StartsWith("Exception: "));
        }

        [Fact]
        public void EachMinigameKindOpensItsEditorAndAWordGameIsAttachedEditedAndRemoved()
        {
            UiElement image = SelectImage();
            // Every GameTypes value must have a selector button named after it and an editor named
            // "<type>Editor"; cancelling must attach nothing.
            foreach (Framework.Minigames.GameTypes type in Enum.GetValues(typeof(Framework.Minigames.GameTypes)))
            {
                host.Menu("Insert", "insertMinigameButton");
                host.Input("click BookAuth/UI/MinigameSelector/buttonContainer/" + type);
                Assert.True(Shown("BookAuth/UI/" + type + "Editor"));
                host.Input("click BookAuth/UI/" + type + "Editor/cancelButton");
                Assert.Null(image.Data.Minigame);
            }

            host.Menu("Insert", "insertMinigameButton");
            host.Input("click BookAuth/UI/MinigameSelector/buttonContainer/WordGame");
            string editor = "BookAuth/UI/WordGameEditor/";
            // The words' marks on screen, in order.
            IEnumerable<bool> Marks() => EngineHost.Find(editor + "wordContainer").transform
                .GetComponentsInChildren<Jalnolin.Authoring.Ui.Minigames.WordGameEntry>().Select(x => (bool)Build.Get(x, "isSelected"));
            host.Input("type " + editor + "questionField Which animal runs?");
            host.Input("type " + editor + "correctFeedbackField Yes");
            host.Input("type " + editor + "wrongFeedbackField No");
            // The phrase has two spaces between "fox" and "runs".
            host.Input("type " + editor + "phraseField The fox  runs home");
            // [4] is the fourth word on screen, "home". Split on single spaces the phrase gives
            // The, fox, empty, runs, home, so "home" is position 4.
            host.Input("click " + editor + "wordContainer/Word(Clone)[4]");
            host.Input("click " + editor + "okButton");
            var game = Assert.IsType<Framework.Minigames.WordGame>(image.Data.Minigame);
            Assert.Equal("The fox  runs home", game.Phrase);
            // A position in the split, the empty part between the spaces counted.
            Assert.Equal(new[] { 4 }, game.CorrectIndices);

            // Edit, with the marked word marked again, then remove, from the page toolbar.
            host.Input("click BookAuth/Toolbar/PageToolbar/minigameDisplay");
            Assert.Equal("The fox  runs home", Get<UnityEngine.UI.InputField>(editor + "phraseField").text);
            // Four marks for five parts shows the empty part has no entry on screen, and the
            // stored position 4 marks the fourth word again.
            Assert.Equal(new[] { false, false, false, true }, Marks());

            // An edited phrase drops the old marks; what is marked at OK is what is stored and marked again.
            host.Input("type " + editor + "phraseField The fox runs home");
            host.Input("click " + editor + "wordContainer/Word(Clone)[4]");
            host.Input("click " + editor + "okButton");
            game = Assert.IsType<Framework.Minigames.WordGame>(image.Data.Minigame);
            Assert.Equal(new[] { 3 }, game.CorrectIndices);
            host.Input("click BookAuth/Toolbar/PageToolbar/minigameDisplay");
            Assert.Equal(new[] { false, false, false, true }, Marks());

            // Cancel keeps the game as it was.
            host.Input("type " + editor + "questionField Which one?");
            host.Input("type " + editor + "phraseField The moon");
            host.Input("click " + editor + "cancelButton");
            // Cancel keeps the same game object with its stored question, phrase and position.
            Assert.Same(game, image.Data.Minigame);
            Assert.Equal("Which animal runs?", game.QuestionText);
            Assert.Equal("The fox runs home", game.Phrase);
            Assert.Equal(new[] { 3 }, game.CorrectIndices);
            host.Input("click BookAuth/Toolbar/PageToolbar/minigameDisplay");
            // Remove in the reopened editor clears the game from the image.
            host.Input("click " + editor + "removeButton");
            Assert.Null(image.Data.Minigame);
        }

        [Fact]
        public void RhymingWordsTextImageAndStoryMappingGamesReopenAsStoredAndTakeEdits()
        {
            UiElement image = SelectImage();
            // Path prefixes of the three editors under test.
            string rhymes = "BookAuth/UI/RhymingWordsEditor/", words = "BookAuth/UI/TextImageEditor/", stories = "BookAuth/UI/StoryMappingEditor/";
            // A new game of the kind with its texts typed, then reopened from the page toolbar.
            void Insert(string type)
            {
                host.Menu("Insert", "insertMinigameButton");
                host.Input("click BookAuth/UI/MinigameSelector/buttonContainer/" + type);
                // Each text field is typed with its own field name as the text.
                foreach (string field in new[] { "questionField", "correctFeedbackField", "wrongFeedbackField" })
                    host.Input("type BookAuth/UI/" + type + "Editor/" + field + " " + field);
            }
            // The page toolbar's minigame display opens the editor of the attached game.
            void Reopen() => host.Input("click BookAuth/Toolbar/PageToolbar/minigameDisplay");

            // A pair of rhymes, each with the sound wind; a stored word edited is kept.
            Insert("RhymingWords");
            // One add creates a word entry in each column.
            host.Input("click " + rhymes + "addWordsButton");
            foreach (string column in new[] { "leftColumnContainer", "rightColumnContainer" })
            {
                // The column name's first letter picks the word: "cat" on the left, "hat" on the
                // right.
                host.Input("type " + rhymes + column + "/WordEntry(Clone) " + (column[0] == 'l' ? "cat" : "hat"));
                // Each word gets the wind sound through the shared sound selector.
                host.Input("click " + rhymes + column + "/WordEntry(Clone)/soundButton");
                Wait(() => Shown("BookAuth/UI/SoundSelector/container/wind"));
                host.Input("click BookAuth/UI/SoundSelector/container/wind");
                host.Input("click BookAuth/UI/SoundSelector/okButton");
            }
            host.Input("click " + rhymes + "okButton");
            Reopen();
            // The stored left word is edited on reopening; OK must keep the edit.
            host.Input("type " + rhymes + "leftColumnContainer/WordEntry(Clone) bat");
            host.Input("click " + rhymes + "okButton");
            Assert.False(Shown(rhymes));
            var rhyming = Assert.IsType<Framework.Minigames.RhymingWords>(image.Data.Minigame);
            // Each column holds one entry, whose Key is its word.
            Assert.Equal(new[] { "bat" }, rhyming.LeftColumn.Select(x => x.Key));
            Assert.Equal(new[] { "hat" }, rhyming.RightColumn.Select(x => x.Key));
            Reopen();
            host.Input("click " + rhymes + "removeButton");

            // A word with a picture: reopened, its button shows the picture.
            Insert("TextImage");
            host.Input("type " + words + "wordsField moon");
            host.Input("click " + words + "imageButtonContainer/ImageButton(Clone)");
            Wait(() => Shown("BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)"));
            host.Input("click BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)");
            host.Input("click BookAuth/UI/ImageSelector/okButton");
            host.Input("click " + words + "okButton");
            Reopen();
            // Reads the image button's private image field through Build.Get.
            var picture = (UnityEngine.UI.Image)Build.Get(Get<Jalnolin.Authoring.Ui.Minigames.TextImageGameImageButton>(words + "imageButtonContainer/ImageButton(Clone)"), "image");
            Assert.NotNull(picture.sprite);
            // The button's sprite is the very asset ImageLibrary returns for the game's first
            // image id.
            Assert.Same(ImageLibrary.Instance.GetAsset(((Framework.Minigames.TextImage)image.Data.Minigame).Images[0]), picture.sprite);
            host.Input("click " + words + "removeButton");

            // A story: reopened, its row shows it.
            Insert("StoryMapping");
            host.Input("click " + stories + "addStoryButton");
            // A story row is added and given its text.
            host.Input("type " + stories + "container/StoryEntry(Clone) The fox wakes");
            host.Input("click " + stories + "okButton");
            Reopen();
            // Reopened, the row shows the stored text.
            Assert.Equal("The fox wakes", Get<UnityEngine.UI.InputField>(stories + "container/StoryEntry(Clone)").text);
        }

        [Fact]
        public void ALinkIsTypedShownOnTheToolbarAndRemoved()
        {
            UiElement image = SelectImage();
            host.Menu("Insert", "insertLinkButton");
            // The typed link is stored unchanged on the image's data.
            host.Input("type BookAuth/UI/LinkEditor/linkInputField https://example.org/fox");
            host.Input("click BookAuth/UI/LinkEditor/okButton");
            Assert.Equal("https://example.org/fox", image.Data.Link);
            // The page toolbar's link indicator is enabled while a link is set.
            Assert.True(Get<Jalnolin.Authoring.Ui.Image>("BookAuth/Toolbar/PageToolbar/linkIndicationImage").enabled);

            // The page's copy-and-paste area fills the field.
            File.WriteAllText(Path.Combine(host.Settings.DataDir, "page", "stories_copy_paste_text_area"), "https://example.org/moon");
            // The link editor is reopened from the page toolbar; copyFromHtmlButton fills the
            // field from the file written just above in the host's own data folder, and OK stores
            // it.
            host.Input("click BookAuth/Toolbar/PageToolbar/linkDisplay");
            host.Input("click BookAuth/UI/LinkEditor/copyFromHtmlButton");
            host.Input("click BookAuth/UI/LinkEditor/okButton");
            Assert.Equal("https://example.org/moon", image.Data.Link);
            host.Input("click BookAuth/Toolbar/PageToolbar/linkDisplay");
            // Remove clears the link and disables the indicator again.
            host.Input("click BookAuth/UI/LinkEditor/removeButton");
            Assert.Null(image.Data.Link);
            Assert.False(Get<Jalnolin.Authoring.Ui.Image>("BookAuth/Toolbar/PageToolbar/linkIndicationImage").enabled);
        }

        [Fact]
        public void BookAndPageLookAndThePlaylistChange()
        {
            host.Menu("View", "backgroundToolbarButton");
            // The View menu's button shows the background toolbar.
            Assert.True(Shown("BookAuth/BackgroundToolbar"));

            host.Input("click BookAuth/BackgroundToolbar/bookBackgroundButton");
            Wait(() => Shown("BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)"));
            host.Input("click BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)");
            host.Input("click BookAuth/UI/ImageSelector/tintButton");
            // Hex #3366CC becomes Color(0.2, 0.4, 0.8, 1): 51/255, 102/255 and 204/255.
            host.Input("type BookAuth/UI/ColorPickerWindow/colorPicker/hexField #3366CC");
            host.Input("click BookAuth/UI/ColorPickerWindow/okButton");
            host.Input("click BookAuth/UI/ImageSelector/okButton");
            Assert.Equal(1, Book().Settings.Background.Value.ImageId);
            Assert.Equal(new Color(0.2f, 0.4f, 0.8f, 1f), Book().Settings.Background.Value.Tint);
            // Resetting the theme puts the default background's image id back.
            host.Input("click BookAuth/BackgroundToolbar/resetThemeButton");
            Assert.Equal(BackgroundSettings.Default.ImageId, Book().Settings.Background.Value.ImageId);

            host.Input("click BookAuth/BackgroundToolbar/bookFontStyleButton");
            host.Input("click BookAuth/UI/FontStyleDialog/boldToggle");
            host.Input("click BookAuth/UI/FontStyleDialog/fontChooser");
            host.Input("click BookAuth/UI/FontStyleDialog/fontChooser/Dropdown List/Item 1: LiberationSans SDF");
            host.Input("click BookAuth/UI/FontStyleDialog/okButton");
            // The mask tests only the bold bit of the stored style.
            Assert.Equal(TMPro.FontStyles.Bold, Book().Settings.Font.Style & TMPro.FontStyles.Bold);
            Assert.Equal("LiberationSans SDF", Book().Settings.Font.FontName);
            // The workspace's spread takes it as the default of its pages.
            Assert.Same(Book().Settings.Font, Get<Jalnolin.Authoring.Ui.Spread>("BookAuth/View/Workspace/Spread").DefaultFontSettings);
            // So does the default style.
            host.Input("click BookAuth/BackgroundToolbar/bookFontStyleButton");
            // The default button replaces the book font with the default style, and the spread is
            // handed that new object too.
            host.Input("click BookAuth/UI/FontStyleDialog/defaultButton");
            Assert.Equal(FontStyle.Default().FontName, Book().Settings.Font.FontName);
            Assert.Same(Book().Settings.Font, Get<Jalnolin.Authoring.Ui.Spread>("BookAuth/View/Workspace/Spread").DefaultFontSettings);

            host.Input("click BookAuth/BackgroundToolbar/pageBackgroundButton");
            Wait(() => Shown("BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)"));
            host.Input("click BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)");
            // A tint cancelled in the picker is not kept.
            host.Input("click BookAuth/UI/ImageSelector/tintButton");
            host.Input("type BookAuth/UI/ColorPickerWindow/colorPicker/hexField #3366CC");
            // The tint is cancelled in the picker, so OK stores the page background with its tint
            // still white.
            host.Input("click BookAuth/UI/ColorPickerWindow/cancelButton");
            host.Input("click BookAuth/UI/ImageSelector/okButton");
            Assert.Equal(1, Book().Spreads[0].RightPage.Settings.Value.Background.Value.ImageId);
            Assert.Equal(Color.white, Book().Spreads[0].RightPage.Settings.Value.Background.Value.Tint);

            host.Input("click BookAuth/BackgroundToolbar/playlistButton");
            // The wind sound is added to the playlist twice through the sound selector.
            for (int i = 0; i < 2; i++)
            {
                host.Input("click BookAuth/UI/PlaylistDialog/addNewButton");
                Wait(() => Shown("BookAuth/UI/SoundSelector/container/wind"));
                host.Input("click BookAuth/UI/SoundSelector/container/wind");
                host.Input("click BookAuth/UI/SoundSelector/okButton");
            }
            // Rows are named after their sound, so this clicks the first row named wind; two
            // entries of id 3 are stored after OK.
            host.Input("click BookAuth/UI/PlaylistDialog/container/wind/removeButton");
            host.Input("click BookAuth/UI/PlaylistDialog/okButton");
            Assert.Equal(new[] { 3, 3 }, Book().Spreads[0].PlaylistIds);

            // A second sound on the server, taken in by refresh, dragged onto the first row goes first.
            File.WriteAllText(Path.Combine(data, "assets.json"), File.ReadAllText(Path.Combine(data, "assets.json")).TrimEnd().TrimEnd(']')
                + ", { \"Id\": 5, \"Name\": \"breeze\", \"Type\": \"audio\", \"File\": \"wind.mp3\" }]");
            // Appending asset 5, "breeze", on the same audio file: TrimEnd(']') drops the array's
            // closing bracket, and the new object and its bracket are added after it. The episode
            // then lists asset 5 too.
            File.WriteAllText(Path.Combine(data, "episodes.json"), "[{\"Id\": 1, \"Title\": \"Cover\", \"State\": \"cover\", \"Assets\": [1, 2, 3, 4, 5]}]");
            host.Input("click BookAuth/BackgroundToolbar/playlistButton");
            host.Input("click BookAuth/UI/PlaylistDialog/container/wind/removeButton");
            host.Input("click BookAuth/UI/PlaylistDialog/addNewButton");
            // Refresh fetches the rewritten lists, so breeze can appear in the selector.
            host.Input("click BookAuth/UI/SoundSelector/refreshButton");
            Wait(() => Shown("BookAuth/UI/SoundSelector/container/breeze"));
            host.Input("click BookAuth/UI/SoundSelector/container/breeze");
            host.Input("click BookAuth/UI/SoundSelector/okButton");
            // Breeze is dragged 80 units up onto the wind row and becomes first: the ids are
            // stored as 5 then 3.
            host.Input("drag BookAuth/UI/PlaylistDialog/container/breeze 0 80 BookAuth/UI/PlaylistDialog/container/wind");
            host.Input("click BookAuth/UI/PlaylistDialog/okButton");
            Assert.Equal(new[] { 5, 3 }, Book().Spreads[0].PlaylistIds);
            // A drag that is cancelled leaves the stored order, also on screen when reopened.
            host.Input("click BookAuth/BackgroundToolbar/playlistButton");
            // The same kind of drag, then cancel: nothing is stored.
            host.Input("drag BookAuth/UI/PlaylistDialog/container/wind 0 -80 BookAuth/UI/PlaylistDialog/container/breeze");
            host.Input("click BookAuth/UI/PlaylistDialog/cancelButton");
            host.Input("click BookAuth/BackgroundToolbar/playlistButton");
            // Reopened, the rows come back in the stored order, breeze then wind, as their names
            // show.
            Assert.Equal(new[] { "breeze", "wind" }, EngineHost.Find("BookAuth/UI/PlaylistDialog/container").transform
                .GetComponentsInChildren<Jalnolin.Authoring.Ui.PlaylistEntryButton>().Select(x => x.name));
        }
    }
}
