/*
 * Polls Unity's mouse, scroll wheel and keyboard each time Update is called and turns the raw
 * state into callbacks: mouse down, click, right click, drag, swipe and scroll, plus key-release
 * observers filtered by held modifiers. Both mouse buttons go through one press, hold and release
 * routine. Each button keeps its own last position and drag flag. Only the click callback differs
 * per button. Keyboard observers live in a dictionary keyed by a key plus an ordered modifier
 * list. Nothing is reported unless the owner calls Update every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalnolin.Framework.Input {
	public class DesktopInput : IVirtualInput {
		private float startDragThreshold;
		public float StartDragThreshold { set { startDragThreshold = value; } }
		public float TapThreshold { set { } }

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
		/// Last recorded pointer position per button, index 0 left and 1 right; refreshed on press
		/// and on every held frame.
		/// </summary>
		private Vector3[] oldMousePosition = new Vector3[2];

		/// <summary>
		/// Press time shared by both buttons; compared with startDragThreshold to decide when a
		/// held button is dragging.
		/// </summary>
		private float dragStartTime;

		private Vector3 mousePosition {
			get { return UnityEngine.Input.mousePosition; }
		}

		/// <summary>
		/// One multicast delegate per key and modifier combination, fired on key release.
		/// </summary>
		private Dictionary<KeyWithModifiers, Action<KeyCode>> keyMap = new Dictionary<KeyWithModifiers, Action<KeyCode>>();
		private Dictionary<KeyCode, Action<bool>> keyStateMap = new Dictionary<KeyCode, Action<bool>>();

		public DesktopInput() {
			
		}

		public void Update() {
			checkMouseButton(0, ref dragStartTime, ref isDragging, ref oldMousePosition[0], OnClick);
			checkMouseButton(1, ref dragStartTime, ref isDraggingRightMouse, ref oldMousePosition[1], OnRightClick);

			checkScrollWheel();
			checkKeys();
		}

		public void AddObserver(KeyCode keyCode, Action<KeyCode> action, params KeyCode[] modifiers) {
			var key = new KeyWithModifiers(keyCode, modifiers);

			// Seeding the entry with null lets += combine the first action into it.
			if (!keyMap.ContainsKey(key)) {
				keyMap.Add(key, null);
			}

			keyMap[key] += action;
		}

		public void RemoveObserver(KeyCode keyCode, Action<KeyCode> action, params KeyCode[] modifiers) {
			var key = new KeyWithModifiers(keyCode, modifiers);
			if (!keyMap.ContainsKey(key)) {
				return;
			}

			if (keyMap[key] != null) {
				keyMap[key] -= action;
			}

			// The entry is dropped once its last action is removed, so checkKeys no longer visits
			// it.
			if (keyMap[key] == null) {
				keyMap.Remove(key);
			}
		}

		public void RemoveObservers(KeyCode keyCode, params KeyCode[] modifiers) {
			var key = new KeyWithModifiers(keyCode, modifiers);
			if (keyMap.ContainsKey(key)) {
				keyMap[key] = null;
				keyMap.Remove(key);
			}
		}

		public void ClearObservers() {
			foreach (var kvp in keyMap.ToList()) {
				keyMap[kvp.Key] = null;
			}
			keyMap.Clear();
		}

		public bool IsKeyDown(KeyCode keyCode) {
			return UnityEngine.Input.GetKey(keyCode);
        }

		private void checkKeys() {
			foreach (var kvp in keyMap) {
				if (kvp.Value == null) {
					continue;
				}
				
				// Fires on the frame the key is released, and only if every listed modifier is
				// still held at that moment.
				if (UnityEngine.Input.GetKeyUp(kvp.Key.KeyCode) && kvp.Value != null) {
					if (checkModifiers(kvp.Key.Modifiers)) {
						kvp.Value(kvp.Key.KeyCode);
					}
				}
			}
		}

		private bool checkModifiers(KeyCode[] modifiers) {
			if (modifiers == null) {
				return true;
			}
			// An empty modifier list leaves pressed true, so the key alone triggers; with Ctrl and
			// Shift listed, both must be down.
			var pressed = true;
			foreach (var modifier in modifiers) {
				pressed &= UnityEngine.Input.GetKey(modifier);
			}
			return pressed;
		}

		private void checkScrollWheel() {
			// Only the vertical wheel delta is passed on.
			if (UnityEngine.Input.mouseScrollDelta != Vector2.zero && onScrollWheel != null) {
				onScrollWheel(UnityEngine.Input.mouseScrollDelta.y);
			}
		}

		/// <summary>
		/// The else-if chain handles one case per frame. Press records time and position and fires
		/// OnMouseDown. A held frame may report drag deltas. Release reports a click or swipe
		/// unless the press became a drag.
		/// </summary>
		private void checkMouseButton(int button, ref float startTime, ref bool isButtonDragging, ref Vector3 oldMousePosition, Action<Vector2> clickCallback) {
			if (UnityEngine.Input.GetMouseButtonDown(button)) {
				startTime = Time.time;
				oldMousePosition = mousePosition;
				if (onMouseDown != null) {
					onMouseDown(mousePosition);
				}
			} else if (UnityEngine.Input.GetMouseButton(button)) {
				// Recomputed every held frame. Pressed at 2.00 with a 0.1 threshold, a frame at
				// 2.05 is not a drag, while one at 2.15 is.
				isButtonDragging = startTime + startDragThreshold < Time.time;
				if (isButtonDragging && onMouseDrag != null) {
					// Previous minus current position, so moving the mouse 10 pixels right reports
					// x = -10.
					onMouseDrag(new Vector2(oldMousePosition.x - mousePosition.x, oldMousePosition.y - mousePosition.y));
				}
				oldMousePosition = mousePosition;
			} else if (UnityEngine.Input.GetMouseButtonUp(button)) {
				if (!isButtonDragging) {
					// A click needs the pointer exactly where it was on the last held frame, or at
					// the press if none. Otherwise a swipe reports previous minus current
					// position, covering only that last stretch.
					if (oldMousePosition == mousePosition && clickCallback != null) {
						clickCallback(mousePosition);
					} else if (onSwipe != null) {
						onSwipe(oldMousePosition - mousePosition);
					}
				}
				isButtonDragging = false;
			}
		}
	}

	/// <summary>
	/// Dictionary key pairing a key with its modifiers. Equality and hash both follow modifier
	/// order, so Ctrl+Shift and Shift+Ctrl are separate keys.
	/// </summary>
	struct KeyWithModifiers {
		public KeyCode KeyCode;
		public KeyCode[] Modifiers;

		public KeyWithModifiers(KeyCode keyCode, KeyCode[] modifiers) {
			KeyCode = keyCode;
			// The modifiers are copied, so later changes to the caller's array do not alter a
			// stored key.
			Modifiers = new KeyCode[modifiers.Length];
			Array.Copy(modifiers, Modifiers, Modifiers.Length);
		}

		public override bool Equals(object obj) {
			return obj is KeyWithModifiers && this == (KeyWithModifiers)obj;
		}
		public override int GetHashCode() {
			var hash = KeyCode.GetHashCode();
			if (Modifiers != null) {
				foreach (var modifier in Modifiers) {
					hash = hash * 31 + modifier.GetHashCode();
				}
			}
			return hash;
		}
		public static bool operator ==(KeyWithModifiers x, KeyWithModifiers y) {
			return x.KeyCode == y.KeyCode && x.Modifiers.SequenceEqual(y.Modifiers);
		}
		public static bool operator !=(KeyWithModifiers x, KeyWithModifiers y) {
			return !(x == y);
		}
	}
}
