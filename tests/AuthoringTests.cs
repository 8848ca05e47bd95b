/*
 * Drives the authoring workspace end to end. Text commands such as click, drag, scroll, hold,
 * release and key go to scene objects named by hierarchy path, and the tests then check both the
 * book data held by the StateManager and the scene objects that show it. Most tests start with
 * Start, which makes a new book through the auth-create menu; two instead sign in to the fixture's
 * server and open the first project. The constructor registers the class for ElementSelected
 * messages and Dispose removes it, so selected holds the element from the last such message.
 */
using System;
using System.Linq;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Host;
using Prime31.MessageKitLite;
using UnityEngine;
using Xunit;
using UiElement = Jalnolin.Authoring.Ui.Element;
using UiSpread = Jalnolin.Authoring.Ui.Spread;

namespace Jalnolin.Tests
{
    /// <summary>
    /// The authoring workspace (book-auth): spreads, view, elements, selection,
    /// transforms, arranging, undo and redo, on a book made in the auth-create scene.
    /// </summary>
    public class AuthoringTests : ServerFixture, IMessageReceiver<UiElement>
    {
        /// <summary>
        /// Only onMessageReceived sets this. Tests read it right after a create or a click to get
        /// the element the workspace selected. One test sets it to null first, so its next
        /// assertion proves that the click itself selected the element.
        /// </summary>
        private UiElement selected;

        public AuthoringTests()
        {
            // MessageKitLite keeps observers in a static table, so this instance stays registered
            // until Dispose removes it. A leftover registration would keep receiving selections
            // from later tests.
            MessageKitLite<UiElement>.AddObserver((int)Events.ElementSelected, this);
        }

        public override void Dispose()
        {
            // Uses the same event id and instance as the constructor, so exactly this registration
            // is removed.
            MessageKitLite<UiElement>.RemoveObserver((int)Events.ElementSelected, this);
            base.Dispose();
        }

        public void onMessageReceived(int messageType, UiElement payload)
        {
            selected = payload;
        }

        /// <summary>
        /// A new book of covers around pages/2 normal spreads, open in book-auth.
        /// </summary>
        private static Host.Host Start(int pages = 4)
        {
            // Each Wait blocks until the engine produces the named object, and the two frames that
            // follow let the new scene run before input reaches it. The page count typed here sets
            // the book's size: the default 4 pages gives 2 normal spreads plus 2 covers, so 4
            // spreads; Start(6) gives 5.
            Host.Host host = TestHost.Start(createNew: true);
            Wait(() => EngineHost.Find("AuthCreate/CreateBookMenu") != null);
            EngineHost.RunFrames(2);
            host.Input("type AuthCreate/CreateBookMenu/pageNumberField " + pages);
            host.Input("click AuthCreate/CreateBookMenu/createBookButton");
            Wait(() => EngineHost.Find("BookAuth") != null);
            EngineHost.RunFrames(2);
            return host;
        }

        private static Book Book()
        {
            // Build.Get reads the StateManager's bookData member by name. Tests that keep the
            // result see later edits only while the manager holds the same Book.
            return (Book)Build.Get(EngineHost.Find("Managers").GetComponent<StateManager>(), "bookData");
        }

        /// <summary>
        /// The spread the workspace shows.
        /// </summary>
        private static Framework.Spread Shown()
        {
            // The data behind the UiSpread component on the workspace's Spread object, which is
            // the spread that creation, navigation and deletion act on in these tests.
            return EngineHost.Find("BookAuth/View/Workspace/Spread").GetComponent<UiSpread>().Data;
        }

        private static int ShownIndex()
        {
            // IndexOf gives -1 when the shown spread is not in the book, so a stale view would
            // fail the index assertions instead of passing silently.
            return Book().Spreads.IndexOf(Shown());
        }


        private static UiElement[] Views()
        {
            // Every element view under the shown spread, from both pages. Tests compare its count
            // with the data to show that views follow creation, deletion, undo and paste.
            return EngineHost.Find("BookAuth/View/Workspace/Spread").transform.GetComponentsInChildren<UiElement>();
        }

        [Fact]
        public void SpreadsAreChosenAddedDeletedAndReorderedFromTheSpreadList()
        {
            var host = Start();
            var book = Book();
            // The default four pages give cover, "2 - 3", "4 - 5" and cover. The workspace opens
            // on index 0, the front cover.
            Assert.Equal(4, book.Spreads.Count);
            Assert.Equal(0, ShownIndex());

            host.Input("click BookAuth/PageManager/spreadHolder/2 - 3");
            Assert.Equal(1, ShownIndex());
            host.Input("click BookAuth/SpreadNavigator/nextSpreadButton");
            Assert.Equal(2, ShownIndex());
            host.Input("click BookAuth/SpreadNavigator/previousSpreadButton");
            Assert.Equal(1, ShownIndex());

            // A new spread goes after the selected one and is shown.
            Framework.Spread second = book.Spreads[2];
            // Spread 1 is selected, so the new spread goes in at index 2 and the old index 2 moves
            // to 3. The count becomes 5 and the new spread is shown.
            host.Input("click BookAuth/PageManager/addSpreadButton");
            Assert.Equal(5, book.Spreads.Count);
            Assert.Equal(2, ShownIndex());
            Assert.Same(second, book.Spreads[3]);

            // Deleting asks; the spread before it is shown.
            host.Input("click BookAuth/PageManager/removeSpreadButton");
            // The new spread at index 2 is the one deleted. Only after OK does the count drop back
            // to 4, returning second to index 2 and showing index 1.
            Assert.True(TestHost.Open("Persistent/AlertDialog"));
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.Equal(4, book.Spreads.Count);
            Assert.Same(second, book.Spreads[2]);
            Assert.Equal(1, ShownIndex());

            // The covers are refused.
            host.Input("click BookAuth/SpreadNavigator/previousSpreadButton");
            // previousSpreadButton moves from index 1 to the cover at index 0. Removing the cover
            // brings an error dialog and the count stays at 4.
            host.Input("click BookAuth/PageManager/removeSpreadButton");
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            Assert.Equal(4, book.Spreads.Count);

            // Dragging the first normal spread onto the place after the next one swaps them; the
            // shown spread, the next one, stays shown and selected at its new place.
            Framework.Spread first = book.Spreads[1];
            // Clicking "4 - 5" shows second, at index 2. The "2 - 3" thumbnail is then dragged by
            // (0, -80) and dropped on the drop area clone, swapping the two spreads while second
            // remains the shown spread.
            host.Input("click BookAuth/PageManager/spreadHolder/4 - 5");
            host.Input("drag BookAuth/PageManager/spreadHolder/2 - 3 0 -80 BookAuth/PageManager/spreadHolder/DropArea(Clone)");
            Assert.Same(second, book.Spreads[1]);
            Assert.Same(first, book.Spreads[2]);
            // Thumbnail names follow position, not the spread: after the swap the child at index 1
            // is again named "2 - 3".
            Assert.Equal("2 - 3", EngineHost.Find("BookAuth/PageManager/spreadHolder").transform.GetChild(1).name);
            Assert.Same(second, Shown());
            Assert.Equal(1, MarkedIndex());
            // Text created now lands on second's right page, which shows that the creator targets
            // the shown spread at its new place, not the old index.
            host.Menu("Create", "createTextButton");
            Assert.Single(second.RightPage.Elements);
            Assert.Empty(first.RightPage.Elements);
        }

        /// <summary>
        /// The spread index whose thumbnail is marked in the page manager.
        /// </summary>
        private static int MarkedIndex()
        {
            // Single throws unless exactly one thumbnail is marked, so this also proves the
            // marking is unique. Its sibling index is compared with spread indexes, so thumbnails
            // are expected in book order.
            return EngineHost.Find("BookAuth/PageManager/spreadHolder").transform.GetComponentsInChildren<Jalnolin.Authoring.Ui.PageManagerThumbnail>()
                .Single(x => x.IsSelected).transform.GetSiblingIndex();
        }

        [Fact]
        public void AfterAReorderItsUndoAndRedoTheShownSpreadIsTheSelectedOneEverywhere()
        {
            // Six pages give five spreads. Selecting "2 - 3" shows first, at index 1.
            var host = Start(6);
            var book = Book();
            host.Input("click BookAuth/PageManager/spreadHolder/2 - 3");
            Framework.Spread first = book.Spreads[1], second = book.Spreads[2];

            // The shown spread dragged one place on stays shown and marked.
            host.Input("drag BookAuth/PageManager/spreadHolder/2 - 3 0 -80 BookAuth/PageManager/spreadHolder/DropArea(Clone)");
            // This time the dragged spread is the shown one. It moves to index 2, and both the
            // workspace and the marked thumbnail follow it there; undo and redo move it between 1
            // and 2 in the same way.
            Assert.Same(first, book.Spreads[2]);
            Assert.Same(first, Shown());
            Assert.Equal(2, MarkedIndex());
            host.Menu("Edit", "undoButton");
            Assert.Same(first, book.Spreads[1]);
            Assert.Same(first, Shown());
            Assert.Equal(1, MarkedIndex());
            host.Menu("Edit", "redoButton");
            Assert.Same(first, book.Spreads[2]);
            Assert.Same(first, Shown());
            Assert.Equal(2, MarkedIndex());

            // The creator, the navigator and the deleter work on it.
            host.Menu("Create", "createTextButton");
            Assert.Single(first.RightPage.Elements);
            Assert.Empty(second.RightPage.Elements);
            host.Input("click BookAuth/SpreadNavigator/previousSpreadButton");
            Assert.Same(second, Shown());
            host.Input("click BookAuth/SpreadNavigator/nextSpreadButton");
            Assert.Same(first, Shown());
            host.Input("click BookAuth/PageManager/removeSpreadButton");
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.DoesNotContain(first, book.Spreads);
            Assert.Contains(second, book.Spreads);
        }

        [Fact]
        public void TheWheelZoomsAltDragPansAndResetRestoresTheViewWhileTheZoomOutlivesTheScene()
        {
            var host = Start();
            Camera camera = EngineHost.Find("BookAuth/View/camera").GetComponent<Camera>();
            Transform view = EngineHost.Find("BookAuth/View").transform;
            // Zoom is the camera's orthographicSize. Each scroll step of 1 takes ZoomStep off it,
            // and with LeftShift held it takes ZoomStep / ZoomStepModifier, so two scrolls leave
            // InitialZoom - ZoomStep - ZoomStep / ZoomStepModifier.
            Assert.Equal(Config.InitialZoom, camera.orthographicSize);

            host.Input("scroll 1 BookAuth/View/Workspace");
            Assert.Equal(Config.InitialZoom - Config.ZoomStep, camera.orthographicSize, 3);
            host.Input("hold LeftShift");
            host.Input("scroll 1 BookAuth/View/Workspace");
            host.Input("release LeftShift");
            float zoomed = Config.InitialZoom - Config.ZoomStep - Config.ZoomStep / Config.ZoomStepModifier;
            Assert.Equal(zoomed, camera.orthographicSize, 3);

            // Without Alt a drag on the view leaves it; with Alt it follows the pointer.
            host.Input("drag BookAuth/View/Workspace 100 50");
            // A plain drag on the workspace leaves View at its origin; only a drag with LeftAlt
            // held pans.
            Assert.Equal(Vector3.zero, view.localPosition);
            host.Input("hold LeftAlt");
            host.Input("drag BookAuth/View/Workspace 100 50");
            host.Input("release LeftAlt");
            // It follows the pointer from where the drag began, past the 10-pixel threshold.
            Vector2 moved = new Vector2(100, 50) * (1 - 10 / new Vector2(100, 50).magnitude);
            Assert.Equal(moved.x, view.localPosition.x, 3);
            Assert.Equal(moved.y, view.localPosition.y, 3);

            // Reset puts both the view position and the zoom back to their starting values.
            host.Menu("View", "resetViewButton");
            Assert.Equal(Vector3.zero, view.localPosition);
            Assert.Equal(Config.InitialZoom, camera.orthographicSize);

            // The last zoom comes back with the next scene.
            MessageKitLite<string>.Post((int)Events.ChangeScene, "book-auth");
            EngineHost.RunFrames(3);
            camera = EngineHost.Find("BookAuth/View/camera").GetComponent<Camera>();
            Assert.Equal(zoomed, camera.orthographicSize, 3);
        }

        [Fact]
        public void AZoomOrAPanLeavesTheGrabPointsAroundTheSelectedElement()
        {
            var host = Start();
            host.Input("click BookAuth/PageManager/spreadHolder/2 - 3");
            host.Menu("Create", "createTextButton");
            // Creating a text selects it, which places a container of eight grab points around it.
            // Their distinct positions rule out points that are all stacked in one place.
            var points = EngineHost.Find("BookAuth/View/Workspace/Spread/GrabPointContainer(Clone)").transform.GetComponentsInChildren<Jalnolin.Authoring.Ui.GrabPoint>();
            Assert.Equal(8, points.Length);
            Vector3[] before = points.Select(x => x.transform.localPosition).ToArray();
            Assert.Equal(8, before.Distinct().Count());

            host.Input("scroll 1 BookAuth/View/Workspace");
            host.Input("scroll 1 BookAuth/View/Workspace");
            // Two zoom steps change only the camera. The points' local positions must stay exactly
            // as they were before.
            Assert.Equal(before, points.Select(x => x.transform.localPosition));

            // Panned, they stay on the element.
            host.Input("hold LeftAlt");
            host.Input("drag BookAuth/View/Workspace 100 50");
            host.Input("release LeftAlt");
            // After an Alt pan, the points' container must sit at the selected element's world
            // position in x and y.
            Vector3 container = points[0].transform.parent.position;
            Assert.Equal(selected.transform.position.x, container.x, 3);
            Assert.Equal(selected.transform.position.y, container.y, 3);
        }

        [Fact]
        public void TextFromTheCreateMenuLandsSelectedOnTheRightPageAndVideosStopAtTheLimit()
        {
            var host = Start();
            host.Input("click BookAuth/PageManager/spreadHolder/2 - 3");
            host.Menu("Create", "createTextButton");
            // The created text is the only element on spread 1's right page. It is also the
            // selected data, and its single view sits under an object named RightPage two levels
            // up.
            var text = Assert.IsType<Framework.Elements.Text>(Assert.Single(Book().Spreads[1].RightPage.Elements));
            Assert.Same(text, selected.Data);
            Assert.Same(selected, Assert.Single(Views()));
            Assert.Equal("RightPage", selected.transform.parent.parent.name);

            // The video limit: the book holds as many as the media players.
            int max = Jalnolin.Player.Rendering.MediaPlayerManager.Instance.MaxPlayers;
            // The videos are added straight to the data of spread 2, not the shown spread 1. The
            // refusal below therefore counts videos across the whole book against MaxPlayers.
            for (int i = 0; i < max; i++)
                Book().Spreads[2].RightPage.Elements.Add(new Framework.Elements.Video());
            host.Menu("Create", "createVideoButton");
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
        }

        [Fact]
        public void AnImageChosenInTheSelectorLandsSelectedOnTheShownSpreadAndFitsTheLeftPage()
        {
            // The forest episode opens first.
            System.IO.File.WriteAllText(System.IO.Path.Combine(data, "projects.json"),
                "[{\"Id\": 1, \"Title\": \"The Fox and the Moon\", \"Cover\": 1, \"Episodes\": [2, 1]}]");
            var host = TestHost.Start(url);
            host.SignIn();
            host.ChooseFirstProject();
            Wait(() => EngineHost.Find("BookAuth") != null);
            EngineHost.RunFrames(2);

            host.Input("click BookAuth/SpreadNavigator/nextSpreadButton");
            // The spread after the first has two pages; the image created below lands on its right
            // page.
            Assert.Equal(2, Shown().Pages.Count);
            host.Menu("Create", "createImageButton");
            Wait(() => EngineHost.Find("BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)") != null);
            // Refresh with the server away shows the failure; with it back, refresh fetches the images again.
            server.Unanswered = "GET /api/v2/episode/2/assets/image";
            host.Input("click BookAuth/UI/ImageSelector/refreshButton");
            Wait(() => TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal("The request failed.", TestHost.Text("Persistent/ErrorDialog/message"));
            // Both libraries ask for the list; a refresh still under way ignores the next click.
            Wait(() => !(bool)Build.Get(ImageLibrary.Instance, "isRefreshing") && !(bool)Build.Get(GifLibrary.Instance, "isRefreshing"));
            host.Input("click Persistent/ErrorDialog/cancelButton");
            server.Unanswered = null;
            host.Input("click BookAuth/UI/ImageSelector/refreshButton");
            Wait(() => ImageLibrary.Instance.IsInitialized && GifLibrary.Instance.IsInitialized);
            Wait(() => EngineHost.Find("BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)") != null);
            var thumbnail = EngineHost.Find("BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)").GetComponent<Jalnolin.Authoring.Ui.ImageSelectorThumbnail>();
            host.Input("click BookAuth/UI/ImageSelector/container/thumbnailPrefab(Clone)");
            // Redrawn, the list keeps the chosen image for OK.
            host.Input("click BookAuth/UI/ImageSelector/refreshButton");
            host.Input("click BookAuth/UI/ImageSelector/okButton");
            var image = Assert.IsType<Framework.Elements.Image>(selected.Data);
            Assert.Equal(thumbnail.ImageId, image.Id);
            Assert.Contains(image, Shown().RightPage.Elements);

            // Fit to the left page: the data moves there, fills it and is locked; the view follows.
            UiElement view = selected;
            // Fitting to the left page moves the data from the right page's list to the left's and
            // gives it the book's width. It also locks it, and the same view object is moved under
            // LeftPage with its anchored x equal to the data's X.
            host.Input("click BookAuth/Toolbar/ImageToolbar/fitToLeftButton");
            Assert.Contains(image, Shown().LeftPage.Elements);
            Assert.DoesNotContain(image, Shown().RightPage.Elements);
            Assert.Equal(Book().Size.X, image.Size.X, 3);
            Assert.True(image.IsLocked);
            Assert.Equal(image.Position.X, view.RectTransform.anchoredPosition.x, 3);
            Assert.Equal("LeftPage", view.transform.parent.parent.name);

            // The hierarchy names each row by its asset: the two GIFs and the video.
            host.Input("click BookAuth/PageManager/spreadHierarchyButton");
            EngineHost.RunFrames(2);
            // Each row's label is read from its private text field by name through Build.Get, in
            // child order. The left page has two rows, each labelled "fox", and the right page
            // one, labelled "clip".
            string[] Rows(string page) => EngineHost.Find("BookAuth/SpreadHierarchyPanel/" + page + "PageElementsContainer").transform
                .GetComponentsInChildren<Jalnolin.Authoring.Ui.SpreadHierarchyElementPrefab>().Select(x => ((UnityEngine.UI.Text)Build.Get(x, "text")).text).ToArray();
            Assert.Equal(new[] { "fox", "fox" }, Rows("left"));
            Assert.Equal(new[] { "clip" }, Rows("right"));
        }

        [Fact]
        public void ACoverBookTakesNoNewSpreadWhicheverSpreadIsSelected()
        {
            var host = TestHost.Start(url);
            host.SignIn();
            host.ChooseFirstProject();
            Wait(() => EngineHost.Find("BookAuth") != null);
            EngineHost.RunFrames(2);
            // Each of the book's two thumbnails is selected in turn before adding. The count
            // staying at 2 means neither selection lets a spread in.
            host.Input("click BookAuth/PageManager/spreadHolder/thumbnailPrefab(Clone)[2]");
            host.Input("click BookAuth/PageManager/spreadHolder/thumbnailPrefab(Clone)[1]");
            host.Input("click BookAuth/PageManager/addSpreadButton");
            Assert.Equal(2, Book().Spreads.Count);
        }

        [Fact]
        public void AClickSelectsADragMovesAcrossTheMiddleAndGrabPointsResizeAndRotate()
        {
            var host = Start();
            host.Input("click BookAuth/PageManager/spreadHolder/2 - 3");
            host.Menu("Create", "createTextButton");
            var spread = Book().Spreads[1];
            UiElement element = selected;
            var data = element.Data;
            selected = null;
            // selected was cleared just above, so seeing the element again proves that the click
            // selected it.
            host.Input("click " + TestHost.PathOf(element));
            Assert.Same(element, selected);

            // Dragged left past the middle: the data moves to the left page.
            host.Input("drag " + TestHost.PathOf(element) + " -300 0");
            Assert.Contains(data, spread.LeftPage.Elements);
            Assert.DoesNotContain(data, spread.RightPage.Elements);
            Assert.True(data.Position.X < 0);

            // A corner grab point resizes by the drag, an edge one along its axis; with Ctrl a
            // corner rotates.
            Framework.Float2 size = data.Size;
            Framework.Float2 position = data.Position;
            // A TopRight drag of (20, 10) widens by 20 and heightens by 10 while the bottom-left
            // corner, Position - Size/2, stays fixed. The centre therefore moves by (10, 5).
            host.Input("drag BookAuth/View/Workspace/Spread/GrabPointContainer(Clone)/TopRight 20 10");
            Assert.Equal(size.X + 20, data.Size.X, 3);
            Assert.Equal(size.Y + 10, data.Size.Y, 3);
            Assert.Equal(position.X - size.X / 2, data.Position.X - data.Size.X / 2, 3);
            Assert.Equal(position.Y - size.Y / 2, data.Position.Y - data.Size.Y / 2, 3);
            // An edge point changes only its own axis. Right adds another 20 to the width, making
            // +40, and leaves the height at +10; Bottom dragged down by 10 adds 10 to the height
            // only.
            host.Input("drag BookAuth/View/Workspace/Spread/GrabPointContainer(Clone)/Right 20 10");
            Assert.Equal(size.X + 40, data.Size.X, 3);
            Assert.Equal(size.Y + 10, data.Size.Y, 3);
            host.Input("drag BookAuth/View/Workspace/Spread/GrabPointContainer(Clone)/Bottom 20 -10");
            Assert.Equal(size.X + 40, data.Size.X, 3);
            Assert.Equal(size.Y + 20, data.Size.Y, 3);
            float rotation = data.Rotation;
            host.Input("hold LeftControl");
            // With LeftControl held, a corner drag rotates instead of resizing. The test only
            // checks that Rotation changed.
            host.Input("drag BookAuth/View/Workspace/Spread/GrabPointContainer(Clone)/TopRight 0 -1200");
            host.Input("release LeftControl");
            Assert.NotEqual(rotation, data.Rotation);

            // Turned, a corner grab point resizes with the corner across from it in place.
            (double, double) Across()
            {
                // The bottom-left corner, at (-W/2, -H/2) from the centre, rotated by Rotation
                // degrees about Position. At rotation 0 this gives (X - W/2, Y - H/2).
                double a = data.Rotation * Math.PI / 180, w = -data.Size.X / 2, h = -data.Size.Y / 2;
                return (data.Position.X + w * Math.Cos(a) - h * Math.Sin(a), data.Position.Y + w * Math.Sin(a) + h * Math.Cos(a));
            }
            var corner = Across();
            float width = data.Size.X;
            host.Input("drag BookAuth/View/Workspace/Spread/GrabPointContainer(Clone)/TopRight 40 -20");
            // On a turned element the drag counts only partly along its width, so the test accepts
            // a gain of 30 to 50 for the 40-pixel drag. The opposite corner must not move.
            Assert.InRange(data.Size.X - width, 30, 50);
            Assert.Equal(corner.Item1, Across().Item1, 3);
            Assert.Equal(corner.Item2, Across().Item2, 3);

            // A locked element stays put.
            host.Input("click BookAuth/Toolbar/PageToolbar/lockElementButton");
            Assert.True(data.IsLocked);
            position = data.Position;
            // With the element locked, a 300-pixel drag leaves X exactly where it was.
            host.Input("drag " + TestHost.PathOf(element) + " 300 0");
            Assert.Equal(position.X, data.Position.X);
        }

        [Fact]
        public void DeleteFromTheHierarchyAndCutCopyAndPasteFromTheEditMenu()
        {
            var host = Start();
            host.Input("click BookAuth/PageManager/spreadHolder/2 - 3");
            var page = Book().Spreads[1].RightPage;
            host.Menu("Create", "createTextButton");

            // The hierarchy row's delete asks first (Edit › Delete: see the undo test); No keeps
            // the element, and Edit › Delete then takes the selection.
            var first = page.Elements[0];
            host.Input("click BookAuth/PageManager/spreadHierarchyButton");
            EngineHost.RunFrames(2);
            // The row's delete button only asks. Cancel leaves the page as it was, still holding
            // first.
            host.Input("click BookAuth/SpreadHierarchyPanel/rightPageElementsContainer/elementPrefab(Clone)/deleteElementButton");
            host.Input("click Persistent/AlertDialog/cancelButton");
            host.Menu("Create", "createTextButton");
            // Edit › Delete acts on the selection, which is the second text just created, so after
            // OK only first remains.
            host.Menu("Edit", "deleteButton");
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.Same(first, Assert.Single(page.Elements));
            // Before OK the element is still there; after OK both the data and the view are gone.
            host.Input("click BookAuth/SpreadHierarchyPanel/rightPageElementsContainer/elementPrefab(Clone)/deleteElementButton");
            Assert.Single(page.Elements);
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.Empty(page.Elements);
            Assert.Empty(Views());

            // Copy and paste gives a second element like the first, with a style of its own; cut takes one away at once.
            host.Menu("Create", "createTextButton");
            // The font size is raised before copying, and the paste adds a separate object with
            // the same DisplayedText.
            host.Input("click BookAuth/Toolbar/TextToolbar/increaseFontSizeButton");
            host.Menu("Edit", "copyButton");
            host.Menu("Edit", "pasteButton");
            Assert.Equal(2, page.Elements.Count);
            Assert.NotSame(page.Elements[0], page.Elements[1]);
            Assert.Equal(((Framework.Elements.Text)page.Elements[0]).DisplayedText, ((Framework.Elements.Text)page.Elements[1]).DisplayedText);
            // Raising the font again changes only one of the two. This shows that the paste did
            // not share a Style object with the original.
            host.Input("click BookAuth/Toolbar/TextToolbar/increaseFontSizeButton");
            Assert.NotEqual(((Framework.Elements.Text)page.Elements[0]).Style.FontSize, ((Framework.Elements.Text)page.Elements[1]).Style.FontSize);
            // Cut removes the element straight away with no dialog. Pasting then brings back a
            // second element together with a view for it.
            host.Menu("Edit", "cutButton");
            Assert.Single(page.Elements);
            host.Menu("Edit", "pasteButton");
            Assert.Equal(2, page.Elements.Count);
            Assert.Equal(2, Views().Length);
        }

        [Fact]
        public void FrontAndBackReorderLockFollowsToolbarAndHierarchyAndTheHierarchyFollowsTheSpread()
        {
            var host = Start();
            host.Input("click BookAuth/PageManager/spreadHolder/2 - 3");
            var page = Book().Spreads[1].RightPage;
            host.Menu("Create", "createTextButton");
            UiElement first = selected;
            host.Menu("Create", "createTextButton");
            UiElement second = selected;
            // Each new text is placed above the ones before it, so the later one has the higher
            // ZIndex.
            Assert.True(first.Data.ZIndex < second.Data.ZIndex);

            host.Input("click " + TestHost.PathOf(first));
            // The toolbar acts on the element clicked last, first: front puts it above second, and
            // back puts it below.
            host.Input("click BookAuth/Toolbar/PageToolbar/bringToFrontButton");
            Assert.True(first.Data.ZIndex > second.Data.ZIndex);
            host.Input("click BookAuth/Toolbar/PageToolbar/sendToBackButton");
            Assert.True(first.Data.ZIndex < second.Data.ZIndex);

            host.Input("click BookAuth/Toolbar/PageToolbar/lockElementButton");
            Assert.True(first.Data.IsLocked);
            host.Input("click BookAuth/Toolbar/PageToolbar/lockElementButton");
            Assert.False(first.Data.IsLocked);

            // The hierarchy lists this spread's elements; its lock-all locks them all.
            host.Input("click BookAuth/PageManager/spreadHierarchyButton");
            EngineHost.RunFrames(2);
            Transform rows = EngineHost.Find("BookAuth/SpreadHierarchyPanel/rightPageElementsContainer").transform;
            Assert.Equal(2, rows.childCount);
            host.Input("click BookAuth/SpreadHierarchyPanel/lockButton");
            // The hierarchy's lock button locks every element on the page when pressed once, then
            // unlocks them all when pressed again.
            Assert.True(page.Elements.All(x => x.IsLocked));
            host.Input("click BookAuth/SpreadHierarchyPanel/lockButton");
            Assert.True(page.Elements.All(x => !x.IsLocked));

            host.Input("click BookAuth/SpreadNavigator/nextSpreadButton");
            EngineHost.RunFrames(2);
            // Moving to the next spread hides the previous rows rather than requiring them to be
            // removed, so only active rows are counted.
            Assert.Equal(0, rows.Cast<Transform>().Count(x => x.gameObject.activeSelf));
        }

        [Fact]
        public void CtrlZAndCtrlYStepThroughCreationMoveResizeDeletionAndReorder()
        {
            var host = Start();
            var book = Book();
            host.Input("click BookAuth/PageManager/spreadHolder/2 - 3");
            var page = book.Spreads[1].RightPage;

            // An empty history: nothing happens.
            host.Input("hold LeftControl");
            host.Input("key Z");
            host.Input("release LeftControl");

            host.Menu("Create", "createTextButton");
            var data = page.Elements[0];
            host.Input("hold LeftControl");
            host.Input("key Z");
            Assert.Empty(page.Elements);
            Assert.Empty(Views());
            host.Input("key Y");
            host.Input("release LeftControl");
            // Redo puts back the same Element instance that undo took out, not a copy. The view is
            // checked after two frames.
            Assert.Same(data, Assert.Single(page.Elements));
            EngineHost.RunFrames(2);
            UiElement element = Assert.Single(Views());

            // A move, undone and redone from the Edit menu.
            Framework.Float2 start = data.Position;
            // The move, the resize and the delete are each undone through the Edit menu, and the
            // move is also redone; positions are compared to 3 decimals.
            host.Input("drag " + TestHost.PathOf(element) + " 100 0");
            Framework.Float2 moved = data.Position;
            Assert.NotEqual(start.X, moved.X);
            host.Menu("Edit", "undoButton");
            Assert.Equal(start.X, data.Position.X, 3);
            host.Menu("Edit", "redoButton");
            Assert.Equal(moved.X, data.Position.X, 3);

            // A resize.
            host.Input("click " + TestHost.PathOf(element));
            Framework.Float2 size = data.Size;
            host.Input("drag BookAuth/View/Workspace/Spread/GrabPointContainer(Clone)/TopRight 40 40");
            Assert.NotEqual(size.X, data.Size.X);
            host.Menu("Edit", "undoButton");
            Assert.Equal(size.X, data.Size.X, 3);

            // A deletion.
            host.Menu("Edit", "deleteButton");
            host.Input("click Persistent/AlertDialog/okButton");
            Assert.Empty(page.Elements);
            host.Menu("Edit", "undoButton");
            // Undoing a deletion restores the very same instance to the page.
            Assert.Same(data, Assert.Single(page.Elements));

            // A spread reorder, though the history clears when another spread is chosen.
            Framework.Spread first = book.Spreads[1], second = book.Spreads[2];
            host.Input("drag BookAuth/PageManager/spreadHolder/2 - 3 0 -80 BookAuth/PageManager/spreadHolder/DropArea(Clone)");
            Assert.Same(first, book.Spreads[2]);
            host.Menu("Edit", "undoButton");
            // Undo also puts the thumbnails back, so the child at index 1 is again named "2 - 3".
            Assert.Same(first, book.Spreads[1]);
            Assert.Equal("2 - 3", EngineHost.Find("BookAuth/PageManager/spreadHolder").transform.GetChild(1).name);
            host.Menu("Edit", "redoButton");
            Assert.Same(second, book.Spreads[1]);

            // Choosing another spread clears the history, so this undo leaves the reorder in
            // place.
            host.Input("click BookAuth/SpreadNavigator/nextSpreadButton");
            host.Menu("Edit", "undoButton");
            Assert.Same(second, book.Spreads[1]);
        }
    }
}
