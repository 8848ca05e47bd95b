/*
 * Converts book data between stored millimetres and player rendering units, in both directions.
 * OnAfterDeserialization scales the book, each element, its keyframes and text font sizes by
 * Config.MmToPlayerRenderingUnits. It also moves left-page x values back by half a page width and
 * right-page ones forward, and replaces sound, playlist and image names with library ids.
 * OnBeforeSerialization undoes only the scaling and the shifts. Both walk the elements through
 * loopPageElements, and the static Deserialization and Serialization classes hold the matching
 * forward and reverse steps.
 */
using System;
using System.Collections.Generic;

using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;

namespace Jalnolin.Player
{
    public class PlayerBookDataManipulator : IBookDataManipulator
    {
        public void OnAfterDeserialization(ref Book bookData)
        {
            // The book is scaled first so that halfPageWidth is in rendering units. With a factor
            // of 0.01, a 400 mm wide book becomes 4 units and each shift is 2.
            bookData.Size *= Config.MmToPlayerRenderingUnits;

            var halfPageWidth = bookData.Size.X * 0.5f;

            Deserialization.ResolveBackgroundSettingsImages(ref bookData);
            Deserialization.OverrideFontSettings(ref bookData);

            int version = bookData.DataVersion;

            // Every spread and page, with or without elements.
            bookData.Spreads.ForEach(spreadData =>
            {
                // Playlist names become ids and the name list is cleared, so a later pass finds
                // nothing to convert. PlaylistPlayer reads PlaylistIds.
                if (spreadData.Playlist != null && spreadData.Playlist.Count > 0)
                {
                    spreadData.PlaylistIds = new List<int>(spreadData.Playlist.Count);
                    spreadData.Playlist.ForEach(x => spreadData.PlaylistIds.Add(AudioLibrary.Instance.GetIdFromName(x)));
                    spreadData.Playlist = null;
                }

                spreadData.Pages.ForEach(pageData =>
                {
                    // Page settings are nullable, so Value is read only after the null check.
                    if (pageData.Settings != null)
                    {
                        if (pageData.Settings.Value.Background != null)
                        {
                            Deserialization.ResolvePageBackgroundSettingsImages(ref pageData);
                        }
                    }
                });
            });

            // Runs once per element.
            loopPageElements(bookData, (spreadData, pageData, elementData, keyframes) =>
            {
                elementData.Position *= Config.MmToPlayerRenderingUnits;
                elementData.Size *= Config.MmToPlayerRenderingUnits;

                if (keyframes != null)
                {
                    // For a version 1 book with keyframes initial, A and B, the first is dropped,
                    // so only A and B are scaled and shifted.
                    if (version < 2)
                    {
                        // The keyframes before version 2 incorrectly had the initial data included
                        keyframes.RemoveAt(0);
                    }

                    // Keyframes are converted separately from the element, with the same scale and
                    // page shift.
                    Deserialization.FixKeyframeData(keyframes, pageData, halfPageWidth);
                }

                Deserialization.FixElementPositions(spreadData, pageData, ref elementData, halfPageWidth);

                // Font size is scaled too, so text keeps its size relative to the element.
                if (elementData is Text && ((Text) elementData).Style != null)
                {
                    ((Text) elementData).Style.FontSize *= Config.MmToPlayerRenderingUnits;
                }

                // The name is cleared once its id is stored, leaving SoundId as the only
                // reference.
                if (!string.IsNullOrEmpty(elementData.Sound))
                {
                    elementData.SoundId = AudioLibrary.Instance.GetIdFromName(elementData.Sound);
                    elementData.Sound = null;
                }

                if (elementData is Image)
                {
                    var imageElementData = (Image) elementData;
                    Deserialization.ResolveElementImages(ref imageElementData);
                }
            });
        }

        /// <summary>
        /// Reverses only the scaling and page shifts; ids, dropped keyframes and default fonts stay
        /// as they are. Trace with factor 0.01 and a 400 mm book: deserializing turns a left-page
        /// element at x 50 mm into 0.5 and then -1.5. Here the book returns to 400 mm,
        /// halfPageWidth to 200, and x goes to -150 and then back to 50.
        /// </summary>
        public void OnBeforeSerialization(ref Book bookData)
        {
            bookData.Size *= 1.0f / Config.MmToPlayerRenderingUnits;

            var halfPageWidth = bookData.Size.X * 0.5f;

            loopPageElements(bookData, (spreadData, pageData, elementData, keyframes) =>
            {
                elementData.Position *= 1.0f / Config.MmToPlayerRenderingUnits;
                elementData.Size *= 1.0f / Config.MmToPlayerRenderingUnits;

                if (keyframes != null)
                {
                    Serialization.FixKeyframeData(keyframes, pageData, halfPageWidth);
                }

                Serialization.FixElementPositions(spreadData, pageData, ref elementData, halfPageWidth);

                if (elementData is Text && ((Text) elementData).Style != null)
                {
                    ((Text) elementData).Style.FontSize /= Config.MmToPlayerRenderingUnits;
                }
            });
        }

        /// <summary>
        /// Calls the given action for every element of every page of every spread. It passes the
        /// element's keyframes, or null when the element has no animation.
        /// </summary>
        private void loopPageElements(Book bookData, Action<Spread, Page, Element, List<Keyframe>> tamperingFunction)
        {
            bookData.Spreads.ForEach(spread =>
            {
                spread.Pages.ForEach(page =>
                {
                    page.Elements.ForEach(element =>
                    {
                        if (element.Animation == null)
                        {
                            tamperingFunction.Invoke(spread, page, element, null);
                        }
                        else
                        {
                            tamperingFunction.Invoke(spread, page, element, element.Animation.Keyframes);
                        }
                    });
                });
            });
        }
    }

    internal static class Deserialization
    {
        internal static void ResolveElementImages(ref Image data)
        {
            if (!string.IsNullOrEmpty(data.Source))
            {
                data.Id = ImageLibrary.Instance.GetIdFromName(data.Source);
                data.Source = null;
            }
        }

        /// <summary>
        /// Background and page settings are nullable structs, so Value yields a copy. The code
        /// therefore builds new values and assigns them back, because editing the copy would not
        /// change the book.
        /// </summary>
        internal static void ResolveBackgroundSettingsImages(ref Book bookData)
        {
            if (bookData.Settings.Background != null)
            {
                if (!string.IsNullOrEmpty(bookData.Settings.Background.Value.Image))
                {
                    var settings = new BackgroundSettings(bookData.Settings.Background.Value);
                    settings.ImageId = ImageLibrary.Instance.GetIdFromName(settings.Image);
                    settings.Image = null;

                    var newSettings = new PageSettings(bookData.Settings);
                    newSettings.Background = settings;

                    bookData.Settings = newSettings;
                }
            }
        }

        /// <summary>
        /// Same rebuild as for the book settings, applied to one page.
        /// </summary>
        internal static void ResolvePageBackgroundSettingsImages(ref Page pageData)
        {
            if (pageData.Settings.Value.Background != null)
            {
                if (!string.IsNullOrEmpty(pageData.Settings.Value.Background.Value.Image))
                {
                    var settings = new BackgroundSettings(pageData.Settings.Value.Background.Value);
                    settings.ImageId = ImageLibrary.Instance.GetIdFromName(settings.Image);
                    settings.Image = null;

                    var newSettings = new PageSettings(pageData.Settings.Value);
                    newSettings.Background = settings;

                    pageData.Settings = newSettings;
                }
            }
        }

        /// <summary>
        /// Scales each keyframe and shifts it like its element. With halfPageWidth 2, a left-page
        /// keyframe at x 0.5 ends at -1.5 and a right-page one at 2.5; other page types keep their
        /// x.
        /// </summary>
        internal static void FixKeyframeData(List<Keyframe> keyframes, Page pageData, float halfPageWidth)
        {
            keyframes.ForEach(keyframe =>
            {
                keyframe.Position *= Config.MmToPlayerRenderingUnits;
                keyframe.Size *= Config.MmToPlayerRenderingUnits;

                if (pageData.Type == Page.Types.Left)
                {
                    keyframe.Position.X -= halfPageWidth;
                }
                else if (pageData.Type == Page.Types.Right)
                {
                    keyframe.Position.X += halfPageWidth;
                }
            });
        }

        internal static void FixElementPositions(Spread spreadData, Page pageData, ref Element elementData, float halfPageWidth)
        {
            if (pageData.Type == Page.Types.Left)
            {
                elementData.Position.X -= halfPageWidth;
            }
            else if (pageData.Type == Page.Types.Right)
            {
                elementData.Position.X += halfPageWidth;
            }
        }

        // Backwards compatibility: books without a font family
        // get the default font settings applied
        internal static void OverrideFontSettings(ref Book bookData)
        {
            if (String.IsNullOrEmpty(bookData.Settings.Font.FontName))
            {
                bookData.Settings.Font = FontStyle.Default();
            }
        }
    }

    /// <summary>
    /// Reverse steps: scaling by the inverse factor and shifting the opposite way undoes the
    /// Deserialization changes, given a halfPageWidth taken from the already restored book size.
    /// </summary>
    internal static class Serialization
    {
        internal static void FixKeyframeData(List<Keyframe> keyframes, Page pageData, float halfPageWidth)
        {
            keyframes.ForEach(keyframe =>
            {
                keyframe.Position *= 1.0f / Config.MmToPlayerRenderingUnits;
                keyframe.Size *= 1.0f / Config.MmToPlayerRenderingUnits;

                if (pageData.Type == Page.Types.Left)
                {
                    keyframe.Position.X += halfPageWidth;
                }
                else if (pageData.Type == Page.Types.Right)
                {
                    keyframe.Position.X -= halfPageWidth;
                }
            });
        }

        internal static void FixElementPositions(Spread spreadData, Page pageData, ref Element elementData, float halfPageWidth)
        {
            if (pageData.Type == Page.Types.Left)
            {
                elementData.Position.X += halfPageWidth;
            }
            else if (pageData.Type == Page.Types.Right)
            {
                elementData.Position.X -= halfPageWidth;
            }
        }
    }
}
