/*
 * Serializable book spread whose type flags say which of its left and right pages exist; the
 * factory methods build the matching pages from optional settings. Page lookups and element lists
 * are computed on access and kept out of JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Jalnolin.Framework.Elements;

namespace Jalnolin.Framework {
	[Serializable]
	public class Spread {
		[Flags]
		public enum Types {
			None = 0,
			FrontCover = 1,
			BackCover = 2,
			Normal = FrontCover | BackCover
		}

		public Types Type;
		public List<Page> Pages = new List<Page>();

		public string ThreeDRoom;

		public List<string> Playlist = new List<string>();
		public List<int> PlaylistIds = new List<int>();

		[JsonIgnore] public bool HasLeftPage => Type.HasFlag(Types.BackCover);
		[JsonIgnore] public bool HasRightPage => Type.HasFlag(Types.FrontCover);

		private Page leftPage;
		[JsonIgnore]
		public Page LeftPage {
			get {
				// The first match is cached and kept even if Pages changes later; a missing page
				// stays null and is searched again next access.
				if (leftPage == null) {
					leftPage = Pages.Find(x => x.Type == Page.Types.Left);
				}
				return leftPage;
			}
		}

		private Page rightPage;
		[JsonIgnore]
		public Page RightPage {
			get {
				if (rightPage == null) {
					rightPage = Pages.Find(x => x.Type == Page.Types.Right);
				}
				return rightPage;
			}
		}

		/// <summary>
		/// Without a page a new empty list is returned, so items added to it are not stored
		/// anywhere.
		/// </summary>
		[JsonIgnore] public List<Element> LeftPageElements => LeftPage == null ? new List<Element>() : LeftPage.Elements;
		[JsonIgnore] public List<Element> RightPageElements => RightPage == null ? new List<Element>() : RightPage.Elements;

		public static Spread CreateFrontCover(PageSettings? settings = null) {
			return create(Types.FrontCover, Page.CreateRight(settings));
		}

		private static Spread create(Types type, params Page[] pages) {
			var spread = new Spread {
				Type = type
			};
			spread.Pages.AddRange(pages);
			return spread;
		}

		public static Spread CreateBackCover(PageSettings? settings = null) {
			return create(Types.BackCover, Page.CreateLeft(settings));
		}

		public static Spread CreateNormal(PageSettings? settings = null) {
			return create(Types.Normal, Page.CreateLeft(settings), Page.CreateRight(settings));
		}
	}
}
