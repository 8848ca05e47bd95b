/*
 * Converts a UI pointer event's screen position into world or local coordinates on a
 * RectTransform, projecting through the camera that was active when the press began.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace Jalnolin {
    public static class DragUtilityExtensions {
    #region Public
		public static Vector3 GetAbsolutePointerPosition ( this PointerEventData eventData ) {
			// The hovered object serves as the target plane, and the cast requires it to carry a
			// RectTransform. If the screen ray misses that plane, the object's own position is
			// returned; with nothing hovered, the result is Vector3.zero.
			if(eventData.pointerEnter != null) {
				RectTransform targetTransform = (RectTransform)eventData.pointerEnter.transform;
				Vector3 worldPos;
				if (RectTransformUtility.ScreenPointToWorldPointInRectangle( targetTransform, eventData.position, eventData.pressEventCamera, out worldPos )) {
					return worldPos;
				}else {
					return eventData.pointerEnter.transform.position;
				}
			}else {
				return Vector3.zero;
			}
		}

		public static Vector3 GetLocalPointerPosition ( this PointerEventData eventData, RectTransform transform ) {
			UnityEngine.Vector2 localPos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle( transform, 
				eventData.position, eventData.pressEventCamera, out localPos );
			// The z component of the returned local point is always 0.
			return new Vector3(localPos.x, localPos.y);
		}

		public static Vector3 GetLocalPointerPosition ( this PointerEventData eventData, Transform transform ) {
			return GetLocalPointerPosition(eventData, (RectTransform)transform);
		}
    #endregion
    }
	
	
}
