/*
 * Checks the book model with no server. A builder makes a small book mixing texts, images with
 * animation and minigame, video, settings and playlists. Tests push it or hand-built books through
 * BookSerializer's JSON round trip and its check of named types, through BookAnalytics' counts,
 * and through the authoring and player data manipulators. The manipulators convert millimetres and
 * page positions into canvas or rendering units and spread coordinates on reading, and back on
 * saving.
 */
using System.Collections.Generic;
using System.Linq;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using Jalnolin.Framework.Minigames;
using Jalnolin.Tools;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Animation = Jalnolin.Framework.Animation;
using FontStyle = Jalnolin.Framework.FontStyle;
using Keyframe = Jalnolin.Framework.Keyframe;

namespace Jalnolin.Tests
{
    public class ModelTests
    {
        // FontStyle.Default reads the Configuration defaults through Config.
        public ModelTests()
        {
            TestHost.Start();
        }

        /// <summary>
        /// Fills fields that stress the serializer: nested settings with a colour tint, markup in
        /// text, a negative shadow offset, keyframes with sound, a minigame block with a nullable
        /// id, and a video.
        /// </summary>
        private static Book makeBook()
        {
            var book = new Book { Name = "Tale", Version = "3", DataVersion = Book.LatestDataVersion, Size = new Float2(200, 100) };
            book.Settings = new PageSettings
            {
                Background = new BackgroundSettings { Image = "paper", Tint = new Color(1f, 0.5f, 0.25f, 1f) },
                Font = FontStyle.Default()
            };
            book.Spreads.Add(Spread.CreateFrontCover());

            var spread = Spread.CreateNormal(new PageSettings { Background = new BackgroundSettings { ImageId = 7 } });
            spread.Playlist.Add("song");
            var style = FontStyle.Default();
            style.FontSize = 12;
            style.Shadow.Offset = new Vector2(1, -1);
            spread.LeftPage.Elements.Add(new Text
            {
                DisplayedText = "Hello <b>big</b> world",
                Style = style,
                Position = new Float2(10, 20),
                Size = new Float2(30, 40),
                Link = "page-2"
            });

            var animation = new Animation { IsAutoplay = true };
            animation.Keyframes.Add(new Keyframe { Position = new Float2(1, 2), Duration = 1.5f, Sound = new Keyframe.SoundSettings { Id = 4, Loop = true } });
            animation.Keyframes.Add(new Keyframe { Position = new Float2(3, 4), Rotation = 90 });
            var minigame = new MatchTheBlocks { QuestionText = "Which?", HintImageId = 3, Sound = 5 };
            // Block ids are nullable ints, so each block is a key paired with an optional id.
            minigame.Blocks.Add(new KeyValuePair<string, int?>("ca", 1));
            spread.RightPage.Elements.Add(new Image
            {
                Source = "cat",
                Flip = Image.FlipTypes.Horizontal,
                Animation = animation,
                Sound = "meow",
                Minigame = minigame
            });
            spread.RightPage.Elements.Add(new Video { Id = 9, VideoSize = new Vector2(320, 240), Loop = true });
            book.Spreads.Add(spread);
            return book;
        }

        [Fact]
        public void BookGoesThroughJsonAndComesBackEqual()
        {
            var json = BookSerializer.Serialize(makeBook());

            var book = BookSerializer.Deserialize(json);

            Assert.False(book.HasErrors);
            // Serializing the read-back book gives the same text, so the round trip loses no
            // written field.
            Assert.Equal(json, BookSerializer.Serialize(book));
            var image = (Image)book.Spreads[1].RightPage.Elements[0];
            Assert.Equal(90, image.Animation.Keyframes[1].Rotation);
            Assert.Equal(4, image.Animation.Keyframes[0].Sound.Id);
            Assert.Equal("ca", ((MatchTheBlocks)image.Minigame).Blocks[0].Key);
            Assert.Equal(new Color(1f, 0.5f, 0.25f, 1f), book.Settings.Background.Value.Tint);
            Assert.Equal(-1f, ((Text)book.Spreads[1].LeftPage.Elements[0]).Style.Shadow.Offset.y);
            // Collects every $type value anywhere in the JSON tree; each type of this program must
            // be named with the Assembly-CSharp assembly.
            var typeNames = JObject.Parse(json).Descendants().OfType<JProperty>().Where(x => x.Name == "$type").Select(x => (string)x.Value).ToList();
            Assert.Contains("Jalnolin.Framework.Elements.Image, Assembly-CSharp", typeNames);
            Assert.All(typeNames.Where(x => x.StartsWith("Jalnolin.")), x => Assert.EndsWith(", Assembly-CSharp", x));
        }

        [Fact]
        public void BookNamingAForeignTypeIsRefused()
        {
            var json = "{\"$type\":\"Jalnolin.Framework.Book, Assembly-CSharp\",\"Spreads\":[{\"$type\":\"System.Diagnostics.Process, System.Diagnostics.Process\"}]}";

            // A book naming a type outside the model is not read at all, so Deserialize gives null
            // instead of a partial book.
            Assert.Null(BookSerializer.Deserialize(json));
        }

        [Fact]
        public void EmptyStringGivesNoBook()
        {
            Assert.Null(BookSerializer.Deserialize(""));
        }

        [Fact]
        public void NullableFontStyleOfOlderBooksIsRead()
        {
            // Rewrites the FontStyle type name into the Nullable wrapper name that older books
            // used.
            var json = BookSerializer.Serialize(makeBook()).Replace(
                "\"Jalnolin.Framework.FontStyle, Assembly-CSharp\"",
                "\"System.Nullable`1[[Jalnolin.Framework.FontStyle, Assembly-CSharp]], mscorlib\"");

            var book = BookSerializer.Deserialize(json);

            Assert.False(book.HasErrors);
            Assert.Equal(12, ((Text)book.Spreads[1].LeftPage.Elements[0]).Style.FontSize);
            // The reader maps the wrapper back: the text keeps size 12 and the book keeps the
            // default font name.
            Assert.Equal("Arial", book.Settings.Font.FontName);
        }

        [Fact]
        public void AnalyticsCountsElementsAndWords()
        {
            var book = new Book();
            var cover = Spread.CreateFrontCover();
            cover.RightPage.Elements.Add(new Text { DisplayedText = "The cat <i>sat</i>." });
            var spread = Spread.CreateNormal();
            spread.PlaylistIds.Add(1);
            spread.LeftPage.Elements.Add(new Text { DisplayedText = "the dog" });
            spread.LeftPage.Elements.Add(new Image { Animation = new Animation(), Link = "page-1" });
            spread.RightPage.Elements.Add(new Video { SoundId = 2 });
            book.Spreads.Add(cover);
            book.Spreads.Add(spread);

            // Counts: one image, two texts, one video, one animation, one video sound, one link
            // and one playlist. With markup and the full stop stripped and case ignored, the words
            // are the, cat, sat, the, dog: five in all and four unique.
            var response = BookAnalytics.Analyse(book);
            response.episodeId = 8;

            Assert.Equal(new[] { 1, 2, 1, 1, 1, 1, 1, 4 }, new[] {
                response.totalImages, response.totalTexts, response.totalVideos, response.totalAnimations,
                response.totalSounds, response.totalLinks, response.totalPlaylists, response.uniqueWords });
            Assert.Equal(5f, response.wordsInBook);
            // Fifteen letters over five words give 3 per word; over three pages, 5 words and 5
            // letters per page.
            Assert.Equal(5f / 3, response.wordsPerPage, 4);
            Assert.Equal(5f, response.charsPerPage);
            Assert.Equal(3f, response.charsPerWord);
            // The text form starts with the episode id, then the counts in the order checked
            // above, then the word total.
            Assert.StartsWith("8,1,2,1,1,1,1,1,4,5,", response.ToString());
        }

        [Fact]
        public void ReadingConvertsToCanvasUnitsAndSpreadCoordinatesAndSavingUndoesIt()
        {
            // Puts asset 5 named "cat" into the image library's private table, so reading can
            // resolve the image's Source to Id 5.
            var images = (Dictionary<int, Stories.Framework.Api.Asset>)Jalnolin.Host.Build.Get(ImageLibrary.Instance, "AssetData");
            images[5] = new Stories.Framework.Api.Asset { Id = 5, Name = "cat" };
            var book = new Book { Name = "Tale", DataVersion = 1, Size = new Float2(200, 100) };
            book.Settings = new PageSettings { Background = BackgroundSettings.Default, Font = FontStyle.Default() };
            var spread = Spread.CreateNormal();
            var text = new Text { DisplayedText = "Hi", Position = new Float2(10, 20), Size = new Float2(30, 40), Animation = new Animation() };
            // Books before version 2 kept a leading keyframe of the element's own place.
            text.Animation.Keyframes.Add(new Keyframe { Position = new Float2(10, 20) });
            text.Animation.Keyframes.Add(new Keyframe { Position = new Float2(1, 2) });
            var image = new Image { Source = "cat", Position = new Float2(5, 5), Size = new Float2(8, 8) };
            spread.LeftPage.Elements.Add(text);
            spread.RightPage.Elements.Add(image);
            book.Spreads.Add(spread);
            // Half is half the 200 mm book width in canvas units: left-page x is shifted by -half
            // and right-page x by +half, so a text at x 10 becomes 10*unit - half.
            float unit = Config.MmToAuthoringCanvasUnits, half = 100 * unit;

            IBookDataManipulator authoring = new AuthoringBookDataManipulator();
            authoring.OnAfterDeserialization(ref book);
            Assert.Equal(new Float2(200 * unit, 100 * unit), book.Size);
            Assert.Equal(new Float2(10 * unit - half, 20 * unit), text.Position);
            Assert.Equal(new Float2(5 * unit + half, 5 * unit), image.Position);
            // Reading drops the leading keyframe at the element's own place, leaving one keyframe
            // converted like the element.
            Assert.Equal(new Float2(1 * unit - half, 2 * unit), text.Animation.Keyframes.Single().Position);
            Assert.Equal(5, image.Id);

            authoring.OnBeforeSerialization(ref book);
            // Saving raises DataVersion to the latest and returns size and positions to page
            // millimetres.
            Assert.Equal(Book.LatestDataVersion, book.DataVersion);
            Assert.Equal(new Float2(200, 100), book.Size);
            Assert.Equal(10f, text.Position.X, 3);
            Assert.Equal(5f, image.Position.X, 3);
            Assert.Equal(1f, text.Animation.Keyframes.Single().Position.X, 3);

            new Jalnolin.Player.PlayerBookDataManipulator().OnAfterDeserialization(ref book);
            Assert.Equal(200 * Config.MmToPlayerRenderingUnits, book.Size.X, 3);
            // The player reads with its own unit and centres by half the converted width, so x 10
            // becomes 10*MmToPlayerRenderingUnits minus half the book width.
            Assert.Equal(10 * Config.MmToPlayerRenderingUnits - book.Size.X / 2, text.Position.X, 3);
        }
    }
}
