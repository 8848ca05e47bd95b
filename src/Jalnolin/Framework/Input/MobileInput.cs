/*
 * Touch version of the virtual input. One finger maps to mouse down, drag, click and swipe
 * callbacks. Two fingers map to scroll from pinching, or else to a two-finger drag reported
 * through OnMouseDrag with the right-drag flag set. Any other touch count clears both drag flags.
 * Keyboard members only log a warning, and IsKeyDown reports false.
 */
using System;
using UnityEngine;

namespace Jalnolin.Framework.Input {
	public class MobileInput : MonoBehaviour, IVirtualInput {
		private float startDragThreshold;
		public float StartDragThreshold { set { startDragThreshold = value; } }

		private float tapThreshold;
		public float TapThreshold { set { tapThreshold = value; } }

		private bool isDragging;
		public bool IsDragging { get { return isDragging; } }
		
		private bool isDraggingRightMouse;
		public bool IsDraggingRightMouse { get { return isDraggingRightMouse; } }

		private Action<Vector2> onClick;
		public Action<Vector2> OnClick { get { return onClick; } set { onClick = value; } }

		private Action<Vector2> onMouseDown;
		public Action<Vector2> OnMouseDown { get { return onMouseDown; } set { onMouseDown = value; } }

		private Action<Vector2> onRightClick;
		public Action<Vector2> OnRightClick { get { return onRightClick; } set { onRightClick = value; } }

		private Action<Vector2> onMouseDrag;
		public Action<Vector2> OnMouseDrag { get { return onMouseDrag; } set { onMouseDrag = value; } }

		private Action<Vector2> onSwipe;
		public Action<Vector2> OnSwipe { get { return onSwipe; } set { onSwipe = value; } }

		private Action<float> onScrollWheel;
		public Action<float> OnScrollWheel { get { return onScrollWheel; } set { onScrollWheel = value; } }

		/// <summary>
		/// Time the current single touch began; compared against both the drag and the tap
		/// threshold.
		/// </summary>
		private float tapTimer;

		public MobileInput() {
			
		}

		public void Update() {
			if (UnityEngine.Input.touchCount == 1) {
				checkTap();
			} else if (UnityEngine.Input.touchCount == 2) {
				checkScrollEmulation();
			} else {
				// Reached with no touches or three and more; clearing here ends any drag.
				isDraggingRightMouse = false;
				isDragging = false;
			}
		}

		private void checkScrollEmulation() {
			Touch finger1 = UnityEngine.Input.GetTouch(0);
			Touch finger2 = UnityEngine.Input.GetTouch(1);
			// Subtracting deltaPosition recovers where each finger was on the previous frame.
			Vector2 prevTouch1 = finger1.position - finger1.deltaPosition;
			Vector2 prevTouch2 = finger2.position - finger2.deltaPosition;
			float prevDelta = (prevTouch1 - prevTouch2).magnitude;
			float delta = (finger1.position - finger2.position).magnitude;
			// Positive when the fingers close in: a distance going from 120 to 100 gives 20, while
			// spreading them gives a negative value.
			float zoomDelta = prevDelta - delta;
			// An unchanged distance, or no scroll listener, turns the gesture into a two-finger
			// drag using the first finger's movement.
			if (zoomDelta != 0 && onScrollWheel != null) {
				onScrollWheel(zoomDelta);
            } else {
				isDraggingRightMouse = true;
				if (onMouseDrag != null) {
					onMouseDrag(finger1.deltaPosition);
				}
			}
		}

		private void checkTap() {
			Touch touch = UnityEngine.Input.GetTouch(0);
			switch (touch.phase) {
				case TouchPhase.Began:
					tapTimer = Time.time;
					if (onMouseDown != null) {
						onMouseDown(touch.position);
					}
					break;
				case TouchPhase.Moved:
					// Touch began at 1.00 with a 0.1 threshold: a move at 1.05 is ignored, one at
					// 1.20 drags. The delta is current minus previous, unlike the desktop handler.
					if (tapTimer + startDragThreshold < Time.time) {
						isDragging = true;
						if (onMouseDrag != null) {
							onMouseDrag(touch.deltaPosition);
						}
					}
					break;
				case TouchPhase.Ended:
					// A release within tapThreshold of the touch start fires nothing. Later
					// non-drag releases click if the finger did not move on its last frame,
					// otherwise swipe by that last movement.
					if (tapTimer + tapThreshold < Time.time && !isDragging) {
						if (touch.deltaPosition == Vector2.zero && onClick != null) {
							onClick(touch.position);
						} else if (onSwipe != null) {
							onSwipe(touch.deltaPosition);
						}
					}
					isDragging = false;
					break;
				default:
					break;
			}
		}

		// Mobile devices do not support keyboard input.
		public void AddObserver(KeyCode keyCode, Action<KeyCode> action, params KeyCode[] modifiers) {
			Debug.LogWarning("Keyboard implementations are not available for mobile devices");
		}
		public void RemoveObserver(KeyCode keyCode, Action<KeyCode> action, params KeyCode[] modifiers) {
			Debug.LogWarning("Keyboard implementations are not available for mobile devices");
		}
		public void RemoveObservers(KeyCode keyCode, params KeyCode[] modifiers) {
			Debug.LogWarning("Keyboard implementations are not available for mobile devices");
		}
		public void ClearObservers() {
			Debug.LogWarning("Keyboard implementations are not available for mobile devices");
		}
		public bool IsKeyDown(KeyCode keyCode) {
			Debug.LogWarning("Keyboard implementations are not available for mobile devices");
            return false;
        }
	}
}
