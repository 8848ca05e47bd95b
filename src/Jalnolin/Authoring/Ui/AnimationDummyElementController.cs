namespace Jalnolin.Authoring.Ui
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using Jalnolin.Common;
	using static Jalnolin.Common.AnimationManager;
	using static Extensions;
	using Keyframe = Jalnolin.Framework.Keyframe;

	[RequireComponent(typeof(AnimationPanel))]
	public class AnimationDummyElementController : MonoBehaviour
	{

		[SerializeField]
		Transform dummyElementContainer = null;

		[SerializeField]
		GameObject dummyElementPrefab = null;

		[SerializeField]
		TransformPanner transformPanner = null;

		[SerializeField]
		GameObject connectionLinePrefab = null;

		/// <summary>
		/// When set, this replaces the element's own position as the start of the first line; only
		/// Cleanup sets it, and it is cleared when Cleanup is called without a value.
		/// </summary>
		Vector2? mockFirstPosition;

		public Element AnimatedElement { private get; set; }
		public List<Keyframe> KeyframeData { private get; set; }
		public Action<int> OnDummyElementSelected { get; set; }
		public Action<int, Keyframe> OnKeyframeDataChanged { get; set; }

		List<AnimationDummyElement> dummyElements = new List<AnimationDummyElement>();
		List<Image> elementConnections = new List<Image>();

		int displayedElementHash = -1;
		int displayedLineHash = -1;
		int selectedDummyIndex = -1;

		void Awake()
		{
			// The prefabs serve as inactive templates and are switched on only for the moment of
			// spawning, so the copies start active.
			dummyElementPrefab.SetActive(false);
			connectionLinePrefab.SetActive(false);
		}

		void Update()
		{
			if (displayedElementHash != KeyframeData.GetContentHashCode())
			{
				cleanupElements();

				displayedElementHash = createDummyElements();

				if (selectedDummyIndex != -1)
					SelectDummy(selectedDummyIndex);
			}

			if (displayedLineHash != KeyframeData.GetContentHashCode())
			{
				cleanupConnections();

				displayedLineHash = connectElements();
			}
		}
		public void Cleanup(bool connectionsOnly = false, Vector2? mockFirstPosition = null)
		{
			// It is stored before cleanup so the next line rebuild in Update starts from this
			// point.
			this.mockFirstPosition = mockFirstPosition;

			cleanupConnections();
			if (!connectionsOnly)
				cleanupElements();
		}
		public void SelectDummy(int index)
		{
			selectedDummyIndex = index;

			if (dummyElements.InRange(index))
				dummyElements[index].Click();
		}
		int createDummyElements()
		{
			foreach (var keyframe in KeyframeData)
			{
				var keyframedElement = AnimatedElement.Data.Copy();
				keyframedElement.Position = keyframe.Position;
				keyframedElement.Rotation = keyframe.Rotation;
				keyframedElement.Size = keyframe.Size;

				dummyElementPrefab.SetActive(true);
				var dummyElement = dummyElementPrefab.Spawn<AnimationDummyElement>(dummyElementContainer);
				dummyElement.KeyframeIndex = KeyframeData.IndexOf(keyframe);
				dummyElement.TransformPanner = transformPanner;
				dummyElement.DefaultFontSettings = AnimatedElement.DefaultFontSettings;
				dummyElement.Data = keyframedElement;
				dummyElement.OnClick += onDummyElementClicked;
				dummyElement.OnDrag += onDummyElementDragged;
				dummyElement.OnResize += onDummyElementResize;
				dummyElement.OnResizeEnded += onDummyElementResizeEnded;
				dummyElement.OnRotate += onDummyElementRotated;

				dummyElements.Add(dummyElement);
				dummyElementPrefab.SetActive(false);
			}

			return KeyframeData.GetContentHashCode();
		}
		int connectElements()
		{
			if (KeyframeData.Count > 0)
			{
				// N keyframes give N lines: one from the start point (mock or element position) to
				// keyframe 0, then one between each consecutive pair; an empty list draws none.
				drawLine(mockFirstPosition != null ? mockFirstPosition.Value : (Vector2)AnimatedElement.Position, KeyframeData[0].Position);
				for (var i = 1; i < KeyframeData.Count; i++)
					drawLine(KeyframeData[i - 1].Position, KeyframeData[i].Position);
			}

			return KeyframeData.GetContentHashCode();
		}
		Image drawLine(Vector2 pointA, Vector2 pointB)
		{
			connectionLinePrefab.SetActive(true);
			var connectionImage = connectionLinePrefab.Spawn<Image>(dummyElementContainer);
			var connectionTransform = connectionImage.GetComponent<RectTransform>();

			var difference = pointB - pointA;

			// With the pivot at the left middle, the image starts at pointA, is as long as the
			// distance, and is turned toward pointB; for A(0,0) and B(3,4) it is 5 long at about
			// 53.13 degrees.
			connectionTransform.sizeDelta = new Vector2(difference.magnitude, Config.AnimationLineThickness);
			connectionTransform.pivot = new Vector2(0f, 0.5f);
			connectionTransform.localPosition = pointA;

			float angle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
			connectionTransform.localRotation = Quaternion.Euler(0f, 0f, angle);

			elementConnections.Add(connectionImage);

			connectionLinePrefab.SetActive(false);

			return connectionImage;
		}

		void onDummyElementRotated(AnimationDummyElement element, float oldRotation)
		{
			KeyframeData[element.KeyframeIndex].Rotation = element.Rotation;

			updateKeyframeData(element);
		}
		void onDummyElementResize(AnimationDummyElement element, Vector2 previousSize, Vector2 previousPosition)
		{
			// During a resize, the values passed with the event are written into the keyframe, and
			// the lines are cleared so Update redraws them.
			KeyframeData[element.KeyframeIndex].Position = previousPosition;
			KeyframeData[element.KeyframeIndex].Size = previousSize;

			cleanupConnections();
			updateKeyframeData(element);
		}
		void onDummyElementResizeEnded(AnimationDummyElement element, Vector2 oldSize, Vector2 oldPosition)
		{
			KeyframeData[element.KeyframeIndex].Position = element.Position;
			KeyframeData[element.KeyframeIndex].Size = element.Size;

			cleanupConnections();
			updateKeyframeData(element);
		}
		void onDummyElementDragged(AnimationDummyElement element, Vector2 oldPosition)
		{
			KeyframeData[element.KeyframeIndex].Position = element.Position;

			cleanupConnections();
			updateKeyframeData(element);
		}
		void onDummyElementClicked(AnimationDummyElement element) => OnDummyElementSelected?.Invoke(dummyElements.IndexOf(element));

		void cleanupElements()
		{
			dummyElements.ForEach(x => Destroy(x.gameObject));
			dummyElements.Clear();
			displayedElementHash = -1;
		}
		void cleanupConnections()
		{
			elementConnections.ForEach(x => Destroy(x.gameObject));
			elementConnections.Clear();
			displayedLineHash = -1;
		}
		/// <summary>
		/// Reports the keyframe object, already changed in place, together with its index.
		/// </summary>
		void updateKeyframeData(AnimationDummyElement element) => OnKeyframeDataChanged?.Invoke(element.KeyframeIndex, KeyframeData[element.KeyframeIndex]);

		string animationName;

		public void StopPreview()
		{
			if (!string.IsNullOrEmpty(animationName))
				AnimationManager.Instance.StopAnimation(animationName);
		}

		public void PreviewKeyframe()
		{
			// Stops the preview this controller last started before a new one begins.
			StopPreview();

			var previousKeyframe = selectedDummyIndex == 0 ? new Keyframe
			{
				Position = AnimatedElement.Position,
				Rotation = AnimatedElement.Rotation,
				Size = AnimatedElement.Size
			} : KeyframeData[selectedDummyIndex - 1];
			var currentKeyframe = KeyframeData[selectedDummyIndex];

			// The returned name is kept so StopPreview can end this animation.
			animationName = AnimationManager.Instance.AnimateElement(dummyElements[selectedDummyIndex].gameObject, new AnimationData
			{
				Position = new Vector3Range { From = previousKeyframe.Position, To = currentKeyframe.Position },
				Size = new Vector3Range { From = previousKeyframe.Size, To = currentKeyframe.Size },
				Rotation = new FloatRange { From = previousKeyframe.Rotation, To = currentKeyframe.Rotation },
				Duration = currentKeyframe.Duration,
				Delay = currentKeyframe.Delay
			});
		}
	}
}
