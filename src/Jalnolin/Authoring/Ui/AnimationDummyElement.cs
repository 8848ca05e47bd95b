/*
 * Adapts an Element component for animation editing: it forwards the element's click, drag, resize
 * and rotate events with itself as sender and exposes the element's data and geometry. It also
 * listens for DummyElementRotated messages, so a rotation sent for its own element is applied and
 * reported like a user rotation. Message registration happens in Awake and is undone in OnDestroy,
 * while the element events are hooked in Start.
 */
using UnityEngine;
using UnityEngine.UI;

using Prime31.MessageKitLite;

using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;

namespace Jalnolin.Authoring.Ui {
	using System;

	[RequireComponent(typeof(Element))]
	public class AnimationDummyElement : MonoBehaviour, IMessageReceiver<Element, float> {
		private Element element;
		/// <summary>
		/// Posted as a second DummyElementSelected message on each click, after the element itself.
		/// </summary>
		public int KeyframeIndex { get; set; }

		public Jalnolin.Framework.Elements.Element Data {
			get {
				return element.Data;
			}

			set {
				element.Data = value;
			}
		}

		public float Rotation {
			get {
				return element.Rotation;
			}
		}

		public Vector2 Size {
			get {
				return element.Size;
			}
		}

		public Vector2 Position {
			get {
				return element.Position;
			}
		}

		public TransformPanner TransformPanner {
			set {
				element.TransformPanner = value;
			}
		}

		public Jalnolin.Framework.FontStyle DefaultFontSettings {
			set {
				element.DefaultFontSettings = value;
			}
		}

		public Action<AnimationDummyElement> OnClick {
			get; set;
		}

		public Action<AnimationDummyElement, Vector2> OnDrag {
			get; set;
		}

		public Action<AnimationDummyElement, Vector2, Vector2> OnEndDrag {
			get; set;
		}

		public Action<AnimationDummyElement, Vector2, Vector2> OnResize {
			get; set;
		}

		public Action<AnimationDummyElement, Vector2, Vector2> OnResizeEnded {
			get; set;
		}

		public Action<AnimationDummyElement, float> OnRotate {
			get; set;
		}

		void Awake() {
			element = GetComponent<Element>();
			this.AddObserver(Events.DummyElementRotated);
		}

		void Start () {
			element.OnClick += Click;
			element.OnDrag += onElementDragged;
			element.OnEndDrag += onElementEndDrag;
			element.OnRotate += onElementRotate;
			element.OnResize += onElementResize;
			element.OnResizeEnded += onElementResizeEnded;
		}

		private void OnDestroy() {
			this.RemoveObserver(Events.DummyElementRotated);
		}

		private void onElementResizeEnded(Vector2 oldSize, Vector2 oldPosition) {
			if (OnResizeEnded != null) {
				OnResizeEnded(this, oldSize, oldPosition);
			}
		}

		private void onElementResize(Vector2 previousSize, Vector2 previousPosition) {
			if (OnResize != null) {
				OnResize(this, previousSize, previousPosition);
			}
		}

		private void onElementRotate(float oldRotation) {
			if (OnRotate != null) {
				OnRotate(this, oldRotation);
			}
		}

		private void onElementEndDrag(Vector2 startPosition, Vector2 endPosition) {
			if (OnEndDrag != null) {
				OnEndDrag(this, startPosition, endPosition);
			}
		}

		private void onElementDragged(Vector2 oldPosition, Vector2 newPosition) {
			// The dummy follows the drag itself before notifying, and OnDrag receives only the
			// position from before this step.
			this.transform.localPosition = newPosition;
			if (OnDrag != null) {
				OnDrag(this, oldPosition);
			}
		}

		public void Click() {
			if(OnClick != null) {
				OnClick (this);
			}
			// Two DummyElementSelected posts follow, first with the element and then with
			// KeyframeIndex, so observers of either payload type hear the click.
			this.Post(Events.DummyElementSelected, element);
			this.Post(Events.DummyElementSelected, KeyframeIndex);
		}

		/// <summary>
		/// Reacts only when the rotated element is this dummy's own; the previous rotation is
		/// captured before the new one is applied, so OnRotate gets the real old value.
		/// </summary>
		public void onMessageReceived(int messageType, Element payload1, float payload2) {
			if (messageType == (int)Events.DummyElementRotated) {
				if (element == payload1) {
					var oldRotation = element.Rotation;
					element.Rotation = payload2;
					onElementRotate(oldRotation);
				}
			}
		}
	}
}
