using System;

namespace Jalnolin.Framework.Elements {
	/// <summary>
	/// Source is the asset name as saved; after loading it is resolved to Id and cleared.
	/// </summary>
	public class Image : Element {
		[Flags]
		public enum FlipTypes {
			Horizontal = 1,
			Vertical = 2
		}

		public int Id;
		public string Source;
		public bool IsGif;
		public bool PreserveAspect;
		public FlipTypes Flip;

		public override Element Copy() {
			var newImage = (Image)base.Copy();
			newImage.Id = Id;
			newImage.Source = Source;
			newImage.IsGif = IsGif;
			newImage.PreserveAspect = PreserveAspect;
			newImage.Flip = Flip;
			return newImage;
		}

		protected override Element CreateInstance() {
			return new Image();
		}
	}
}
