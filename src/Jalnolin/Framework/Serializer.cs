/*
 * Per-item steps for the two conversion directions in the book data manipulator. Deserialization
 * scales keyframes into canvas units, shifts left-page content left and right-page content right
 * by half a page, turns image names into library ids and sets a default font when none is named.
 * Serialization applies the opposite scaling and shifts; pages of other types keep their x
 * position.
 */
using Jalnolin.Common;
using Jalnolin.Framework.Elements;
using System.Collections.Generic;

namespace Jalnolin.Framework {
	internal static class Deserialization
	{
		/// <summary>
		/// An empty or missing source leaves Id as it was.
		/// </summary>
		internal static void ResolveElementImages(ref Image imageData) {
            if(!string.IsNullOrEmpty(imageData.Source)) {
                imageData.Id = ImageLibrary.Instance.GetIdFromName(imageData.Source);
                imageData.Source = null;
            }
		}

		/// <summary>
		/// With halfPageWidth 300, an x of 800 on a left page becomes 500 and on a right page
		/// becomes 1100. The caller applies this only on normal spreads.
		/// </summary>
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

		/// <summary>
		/// Each keyframe is scaled before it is shifted, so halfPageWidth must already be in canvas
		/// units. Unlike the element helper, this checks the spread type itself.
		/// </summary>
		internal static void FixKeyframeData(Spread spreadData, Page pageData, List<Keyframe> keyframes, float halfPageWidth)
		{
			keyframes.ForEach(
				keyframe =>
				{
					keyframe.Size *= Config.MmToAuthoringCanvasUnits;
					keyframe.Position *= Config.MmToAuthoringCanvasUnits;
					if (spreadData.Type == Spread.Types.Normal)
					{
						if (pageData.Type == Page.Types.Left)
						{
							keyframe.Position.X -= halfPageWidth;
						}
						else if (pageData.Type == Page.Types.Right)
						{
							keyframe.Position.X += halfPageWidth;
						}
					}
				}
			);
		}

		/// <summary>
		/// Nullable&lt;T&gt;.Value returns a copy, so the new background only takes effect once it
		/// is placed in new settings and assigned back to the book.
		/// </summary>
		internal static void ResolveBackgroundSettingsImages(ref Book bookData)
		{
			if (bookData.Settings.Background.HasValue && !string.IsNullOrEmpty(bookData.Settings.Background.Value.Image))
			{
				var backgroundSettings = new BackgroundSettings(bookData.Settings.Background.Value);
				backgroundSettings.ImageId = ImageLibrary.Instance.GetIdFromName(backgroundSettings.Image);
				backgroundSettings.Image = null;

				var bookSettings = new PageSettings(bookData.Settings);
				bookSettings.Background = backgroundSettings;
				bookData.Settings = bookSettings;
			}
		}

		internal static void ResolvePageBackgroundSettingsImages(ref Page pageData)
		{
			// The caller checks that the settings and background exist, so Value is read without a
			// check.
			var pageSettings = pageData.Settings.Value;
			if (pageSettings.Background.HasValue && !string.IsNullOrEmpty(pageSettings.Background.Value.Image))
			{
				var backgroundSettings = new BackgroundSettings(pageSettings.Background.Value);
				backgroundSettings.ImageId = ImageLibrary.Instance.GetIdFromName(backgroundSettings.Image);
				backgroundSettings.Image = null;

				// Same copy and reassign step as the book-level version, written back through the
				// ref parameter.
				var resolvedPageSettings = new PageSettings(pageData.Settings.Value);
				resolvedPageSettings.Background = backgroundSettings;
				pageData.Settings = resolvedPageSettings;
			}
		}

		/// <summary>
		/// Only an empty or missing font name is replaced; any named font is kept.
		/// </summary>
		internal static void OverrideFontSettings(ref Book bookData) {
			if(string.IsNullOrEmpty(bookData.Settings.Font.FontName)) {
				bookData.Settings.Font = FontStyle.Default();
			}
		}
	}

	internal static class Serialization
	{
		/// <summary>
		/// The inverse of the load step: scaled down first, then a left page gets +halfPageWidth
		/// and a right page gets -halfPageWidth, in stored units.
		/// </summary>
		internal static void FixKeyframeData(Spread spreadData, Page pageData, List<Keyframe> keyframes, float halfPageWidth)
		{
			keyframes.ForEach(
				keyframe =>
				{
					keyframe.Size *= 1f / Config.MmToAuthoringCanvasUnits;
					keyframe.Position *= 1f / Config.MmToAuthoringCanvasUnits;
					if (spreadData.Type == Spread.Types.Normal)
					{
						if (pageData.Type == Page.Types.Left)
						{
							keyframe.Position.X += halfPageWidth;
						}
						else if (pageData.Type == Page.Types.Right)
						{
							keyframe.Position.X -= halfPageWidth;
						}
					}
				}
			);
		}

		/// <summary>
		/// With halfPageWidth 150, a canvas-scaled x of 250 on a left page becomes 400, which
		/// reverses the load shift.
		/// </summary>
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
