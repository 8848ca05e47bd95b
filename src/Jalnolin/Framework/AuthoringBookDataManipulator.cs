/*
 * Converts a book between its stored form and the authoring canvas form. OnAfterDeserialization
 * scales the book, element sizes and positions, keyframes and font sizes up by
 * MmToAuthoringCanvasUnits, shifts content on left and right pages of normal spreads by half a
 * page, and turns sound, image and playlist names into library ids. OnBeforeSerialization applies
 * the inverse scaling and shifts and stamps the latest data version, but does not turn the ids
 * back into names. Both change the book in place and reach every element through loopPageElements.
 */
using System.Collections.Generic;
using Jalnolin.Common;
using Jalnolin.Framework.Elements;

namespace Jalnolin.Framework {
	public class AuthoringBookDataManipulator : IBookDataManipulator
	{
		public void OnAfterDeserialization(ref Book bookData)
		{
			// The book size is scaled first, so halfPageWidth is in canvas units like the element
			// positions that are scaled before being shifted.
			bookData.Size *= Config.MmToAuthoringCanvasUnits;
			var halfPageWidth = bookData.Size.X * .5f;

			Deserialization.ResolveBackgroundSettingsImages(ref bookData);
			Deserialization.OverrideFontSettings(ref bookData);
			// Read as loaded, because OnBeforeSerialization overwrites it with the latest version
			// on every save.
			var version = bookData.DataVersion;
			// Spreads and pages are resolved once each, those without elements too.
			bookData.Spreads.ForEach(spreadData =>
			{
				// Names become ids, and the names are cleared so only the ids remain; a missing or
				// empty playlist is left as it is.
				if(spreadData.Playlist != null && spreadData.Playlist.Count > 0) {
					spreadData.PlaylistIds = new List<int>(spreadData.Playlist.Count);
					spreadData.Playlist.ForEach(x => spreadData.PlaylistIds.Add(AudioLibrary.Instance.GetIdFromName(x)));
					spreadData.Playlist = null;
				}
				spreadData.Pages.ForEach(pageData =>
				{
					if (pageData.Settings.HasValue && pageData.Settings.Value.Background.HasValue)
					{
						Deserialization.ResolvePageBackgroundSettingsImages(ref pageData);
					}
				});
			});
			loopPageElements (
				bookData: bookData,
				tamperingFunction: (Spread spreadData, Page pageData, Element elementData, List<Keyframe> keyframes) =>
				{
					// post-deserialization tampering of elements
					elementData.Size *= Config.MmToAuthoringCanvasUnits;
					elementData.Position *= Config.MmToAuthoringCanvasUnits;
					if (keyframes != null)
					{
						if(version < 2) {
							// remove any legacy first waypoint
							keyframes.RemoveAt(0);
						}

						// post-deserialization tampering of animation keyframes
						Deserialization.FixKeyframeData(spreadData, pageData, keyframes, halfPageWidth);
					}

					// post-deserialization tampering of positioning within the book
					if (spreadData.Type == Spread.Types.Normal)
					{
						// Elements on other spread types keep their scaled position with no
						// half-page shift.
						Deserialization.FixElementPositions(spreadData, pageData, ref elementData, halfPageWidth);
					}

					// Same conversion as the playlist: a non-empty sound name becomes SoundId and
					// the name is cleared.
					if(!string.IsNullOrEmpty(elementData.Sound)) { 
						elementData.SoundId = AudioLibrary.Instance.GetIdFromName(elementData.Sound);
						elementData.Sound = null;
					}

					if(elementData is Text && ((Text)elementData).Style != null) {
						((Text)elementData).Style.FontSize *= Config.MmToAuthoringCanvasUnits;
					}

					if(elementData is Image) {
						var el = ((Image)elementData);
						Deserialization.ResolveElementImages(ref el);
					}
				}
			);
		}

		public void OnBeforeSerialization(ref Book bookData)
		{
			// Stamped here, so a book saved once is not given the legacy first-keyframe removal
			// when it is loaded again.
			bookData.DataVersion = Book.LatestDataVersion;
			bookData.Size *= 1f / Config.MmToAuthoringCanvasUnits;
			// halfPageWidth is now in stored units, which suits element positions scaled down
			// before their shift. Round trip with a factor of 2, a stored width of 300 and a left
			// page: x 400 loads as 800 - 300 = 500, and saves as 250 + 150 = 400.
			var halfPageWidth = bookData.Size.X * .5f;
			loopPageElements (
				bookData: bookData,
				tamperingFunction: (Spread spreadData, Page pageData, Element elementData, List<Keyframe> keyframes) =>
				{
					// pre-serialization tampering of elements
					elementData.Size *= 1f / Config.MmToAuthoringCanvasUnits;
					elementData.Position *= 1f / Config.MmToAuthoringCanvasUnits;
					if (keyframes != null)
					{
						// pre-serialization tampering of animation keyframes
						Serialization.FixKeyframeData(spreadData, pageData, keyframes, halfPageWidth);
					}

					// pre-serialization tampering of positioning within the book
					if (spreadData.Type == Spread.Types.Normal)
					{
						Serialization.FixElementPositions(spreadData, pageData, ref elementData, halfPageWidth);
					}

					// The inverse of the font scaling done on load, so the saved font size is in
					// stored units again.
					if(elementData is Text && ((Text)elementData).Style != null) {
						((Text)elementData).Style.FontSize /= Config.MmToAuthoringCanvasUnits;
					}
				}
			);
		}

		/// <summary>
		/// Visits every element of every page of every spread. Keyframes are passed as null when
		/// there is no animation, which the callers use to skip the keyframe fixes.
		/// </summary>
		void loopPageElements(Book bookData, System.Action<Spread, Page, Element, List<Keyframe>> tamperingFunction)
		{
			bookData.Spreads.ForEach(
				spread => spread.Pages.ForEach(
					page => page.Elements.ForEach(
						element =>
						{
							if(element.Animation == null) {
								tamperingFunction.Invoke(spread, page, element, null);
							} else {
								tamperingFunction.Invoke(spread, page, element, element.Animation.Keyframes);
							}
						}
					)
				)
			);
		}
	}
}
