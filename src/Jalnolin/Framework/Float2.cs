/*
 * A serializable pair of floats that converts implicitly to and from Unity vectors.
 */
using System;
using UnityEngine;

namespace Jalnolin.Framework {
	/// <summary>
	/// A size or position of the saved book.
	/// </summary>
	[Serializable]
	public struct Float2 {
		public float X;
		public float Y;

		public Float2(float x, float y) {
			X = x;
			Y = y;
		}

		public static Float2 operator *(Float2 a, float b) {
			return new Float2(a.X * b, a.Y * b);
		}

		public static implicit operator Vector2(Float2 f) {
			return new Vector2(f.X, f.Y);
		}

		/// <summary>
		/// The new Vector3 always has z set to 0.
		/// </summary>
		public static implicit operator Vector3(Float2 f) {
			return new Vector3(f.X, f.Y, 0f);
		}

		public static implicit operator Float2(Vector2 v) {
			return new Float2(v.x, v.y);
		}

		/// <summary>
		/// Converting back keeps only x and y, so a Vector3 of (1, 2, 5) becomes Float2 (1, 2).
		/// </summary>
		public static implicit operator Float2(Vector3 v) {
			return new Float2(v.x, v.y);
		}
	}
}
