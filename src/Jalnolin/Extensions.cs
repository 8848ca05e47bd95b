/*
 * Unity and collection helpers: spawning prefabs for a component, bit tests on enums, playing an
 * Animation's default clip forwards or backwards, content-based hash codes, moving a pivot without
 * moving the rect, list swaps and range checks, 2D rotation, sprites from textures, and hex color
 * strings. The Transform, Texture and Color overloads only cast and forward to their
 * RectTransform, Texture2D and Color32 versions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Mgl;
using SimpleJSON;
using LanneTra.Utils;

namespace Jalnolin
{
    public static class Extensions
	{
		public static T Spawn<T>(this GameObject prefab) where T : Component
		{
            return GameObject.Instantiate(prefab).GetComponent<T>();
        }

		/// <summary>
		/// With worldPositionStays false, the instance keeps its prefab's local values under the
		/// new parent. With true, it is parented keeping its world pose, then its local position
		/// and rotation are zeroed and its scale is set to one.
		/// </summary>
		public static T Spawn<T>(this GameObject prefab, Transform parent, bool worldPositionStays = false) where T : Component
		{
            T returnObj = prefab.Spawn<T>();
			if (!worldPositionStays)
			{
				returnObj.transform.SetParent(parent, worldPositionStays);
			}
			else
			{
				returnObj.transform.SetParent(parent);
				returnObj.transform.localPosition = Vector3.zero;
				returnObj.transform.localEulerAngles = Vector3.zero;
				returnObj.transform.localScale = Vector3.one;
			}
			return returnObj;
        }


        /// <summary>
        /// Returns true when the two values share any set bit, not only when every bit of flag is
        /// set. For example, 5 and 6 give true because 5 &amp; 6 is 4, and a zero flag always gives
        /// false.
        /// </summary>
        public static bool HasFlag(this Enum e, Enum flag)
        {
            bool returnVal = false;
            switch (e.GetTypeCode())
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                    returnVal = (Convert.ToInt64(e) & Convert.ToInt64(flag)) != 0;
                    break;
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    returnVal = (Convert.ToUInt64(e) & Convert.ToUInt64(flag)) != 0;
                    break;
                default:
                    throw new Exception(
                        string.Format("The comparison of the type {0} is not implemented.",
                        e.GetType().Name));
            }

            return returnVal;
        }

        /// <summary>
        /// Starts the default clip at its end with speed -1 so it plays backwards. clipLength is
        /// returned so the caller can wait for the clip to finish. ResetAndPlay sets the same speed
        /// and time fields, so each method undoes the other.
        /// </summary>
        public static void PlayReverse(this Animation animation, out float clipLength)
        {
            clipLength = animation.clip.length;
            animation[animation.clip.name].speed = -1f;
            animation[animation.clip.name].time = clipLength;
            animation.Play();
        }

        public static void ResetAndPlay(this Animation animation, out float clipLength)
        {
            clipLength = animation.clip.length;
            animation[animation.clip.name].speed = 1f;
            animation[animation.clip.name].time = 0f;
            animation.Play();
        }

		/// <summary>
		/// Order-sensitive, with overflow wrapping: each element folds in as hash * 31 + its hash,
		/// starting from 19. For the ints [1, 2] this gives 19*31+1 = 590, then 590*31+2 = 18292.
		/// An empty list gives 19.
		/// </summary>
		public static int GetContentHashCode<T>(this IList<T> list)
		{
			unchecked
			{
				int hash = 19;

				foreach (var element in list)
				{
					hash = (hash * 31) + element.GetHashCode();
				}

				return hash;
			}
		}

		public static int GetContentHashCode<T, U>(this Dictionary<T, U> dictionary)
		{
			var hash = 0;

			foreach (var keyValue in dictionary)
			{
				unchecked
				{
					// Use a different prime to the List hash term, to avoid collisions where the members of the dictionary are
					// in the same order as the elements of the list.
					var combinedHash = 17;

					// Add tags together with XOR so that the same tags in a different order give the same hash
					combinedHash *= 31;
					combinedHash += EqualityComparer<T>.Default.GetHashCode(keyValue.Key);

					// Stop collisions between where [Key, Value] matches [Value, Key]
					combinedHash *= 31;
					combinedHash += EqualityComparer<U>.Default.GetHashCode(keyValue.Value);

					hash ^= combinedHash;
				}
			}

			return hash;
		}

		public static void SetPivot(this RectTransform rectTransform, Vector2 pivot)
		{
			if (rectTransform == null)
			{
				return;
			}
			// Moves the pivot without moving the rect on screen. For example, size 100x50 with the
			// pivot going from (0.5,0.5) to (0,0) gives a delta of (0.5,0.5), so localPosition
			// drops by (50,25), turned by the rect's rotation.
			Vector2 size = rectTransform.rect.size;
			Vector2 deltaPivot = rectTransform.pivot - pivot;
			Vector3 deltaPosition = rectTransform.localRotation * new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
			rectTransform.pivot = pivot;
			rectTransform.localPosition -= deltaPosition;
		}

		public static void SetPivot(this Transform transform, Vector2 pivot)
		{
			if (transform == null)
			{
				return;
			}

			((RectTransform)transform).SetPivot(pivot);
		}

		/// <summary>
		/// Either index out of range throws from the list indexer; equal indices leave the list
		/// unchanged.
		/// </summary>
		public static void Swap<T>(this IList<T> list, int indexA, int indexB)
		{
			T tmp = list[indexA];
			list[indexA] = list[indexB];
			list[indexB] = tmp;
		}

		public static string T(this string key, params object[] args)
		{
			return I18n.Instance.__(key, args);
		}

		/// <summary>
		/// Rotates counter-clockwise by angle degrees around point. For example, (1,0) turned 90
		/// degrees around (0,0) uses cos 0 and sin 1 and gives (0,1).
		/// </summary>
		public static Vector2 RotateAroundPoint(this Vector2 vector2, Vector2 point, float angle)
		{
			Vector2 offset = vector2 - point;
			float radians = angle * Mathf.Deg2Rad;
			float sin = Mathf.Sin(radians);
			float cos = Mathf.Cos(radians);
			return point + new Vector2(offset.x * cos - offset.y * sin, offset.y * cos + offset.x * sin);
		}

		public static bool InRange<T>(this IList<T> list, int index)
		{
			if (index < 0 || index >= list.Count)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public static void SetActive(this MonoBehaviour mono, bool value)
		{
			mono.gameObject.SetActive(value);
		}

		public static Sprite ToSprite(this Texture texture)
		{
			// The cast throws InvalidCastException for any texture that is not a Texture2D.
			return ((Texture2D)texture).ToSprite();
		}

		public static Sprite ToSprite(this Texture2D texture)
		{
			// The sprite covers the whole texture with a centred pivot and takes the texture's
			// name.
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
			sprite.name = texture.name;
			return sprite;
		}

		public static Sprite Copy(this Sprite sprite, string name = null)
		{
			// The copy spans the whole source texture with a bottom-left pivot; with no name
			// argument, no name is assigned.
			var copy = Sprite.Create(sprite.texture, new Rect(0, 0, sprite.texture.width, sprite.texture.height), Vector2.zero);
			if (name != null)
			{
				copy.name = name;
			}
			return copy;
		}

		public static string ToHex(this Color32 color)
		{
			// Writes R, G, B and A as two uppercase hex digits each, so (255, 0, 128, 255) gives
			// "#FF0080FF".
			return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.r, color.g, color.b, color.a);
		}

		public static string ToHex(this Color color)
		{
			return ToHex((Color32)color);
		}
    }
}
