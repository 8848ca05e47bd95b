using System;
using UnityEngine;

namespace Jalnolin.Framework {
	/// <summary>
	/// Image is the asset name as saved; after loading it is resolved to ImageId and cleared.
	/// ImageId -1 means no image, a null Tint means untinted.
	/// </summary>
	[Serializable]
	public struct BackgroundSettings {
		public string Image;
		public int ImageId;
		public Color? Tint;

		public BackgroundSettings(BackgroundSettings other) {
			Image = other.Image;
			ImageId = other.ImageId;
			Tint = other.Tint;
		}

		public static BackgroundSettings Default {
			get { return new BackgroundSettings { ImageId = -1 }; }
		}
	}
}
