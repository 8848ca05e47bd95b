/*
 * Unity component that owns a desktop input handler and exposes it to scene code. Awake creates
 * the handler and passes in the inspector thresholds. Update forwards each frame's polling. The
 * callback properties and key-observer methods pass straight through. Every member reads the
 * handler, so none can be used before Awake has run.
 */
using System;
using UnityEngine;

namespace Jalnolin.Framework.Input {
	public class InputManager : MonoBehaviour {
		private IVirtualInput virtualInput;

		/// <summary>
		/// Seconds a button must be held before it counts as a drag.
		/// </summary>
		[SerializeField]
		private float StartDragThreshold = 0.1f;

		/// <summary>
		/// Seconds, handed to the handler's TapThreshold in Awake.
		/// </summary>
		[SerializeField]
		private float TapThreshold = 0.05f;

		public bool IsDragging {
			get { return virtualInput.IsDragging; }
		}

		public bool IsDraggingRightMouse {
			get { return virtualInput.IsDraggingRightMouse; }
		}

		public Action<Vector2> OnClick {
			get { return virtualInput.OnClick; }
			set { virtualInput.OnClick = value; }
		}

		public Action<Vector2> OnMouseDown {
			get { return virtualInput.OnMouseDown; }
			set { virtualInput.OnMouseDown = value; }
		}

		public Action<Vector2> OnRightClick {
			get { return virtualInput.OnRightClick; }
			set { virtualInput.OnRightClick = value; }
		}

		public Action<Vector2> OnMouseDrag {
			get { return virtualInput.OnMouseDrag; }
			set { virtualInput.OnMouseDrag = value; }
		}

		public Action<Vector2> OnSwipe {
			get { return virtualInput.OnSwipe; }
			set { virtualInput.OnSwipe = value; }
		}
		public Action<float> OnScrollWheel {
			get { return virtualInput.OnScrollWheel; }
			set { virtualInput.OnScrollWheel = value; }
		}

		public void Awake() {
			virtualInput = new DesktopInput();
			virtualInput.StartDragThreshold = StartDragThreshold;
			virtualInput.TapThreshold = TapThreshold;
		}

		public void Update() {
			// Input is only polled through this call, once per frame.
			virtualInput.Update();
		}

		public void ObserveKey(KeyCode keyCode, Action<KeyCode> action, params KeyCode[] modifiers) {
			virtualInput.AddObserver(keyCode, action, modifiers);
		}

		public void RemoveObserver(KeyCode keyCode, Action<KeyCode> action, params KeyCode[] modifiers) {
			virtualInput.RemoveObserver(keyCode, action, modifiers);
		}

		public void RemoveObservers(KeyCode keyCode, params KeyCode[] modifiers) {
			virtualInput.RemoveObservers(keyCode, modifiers);
		}

		public void ClearObservers() {
			virtualInput.ClearObservers();
		}

		public bool IsKeyDown(KeyCode keyCode) {
			return virtualInput.IsKeyDown(keyCode);
		}
	}
}
