/*
 * Shows one keyframe as a list entry labeled by its one-based index, highlights it through IsOn,
 * and reports pointer presses and delete clicks to its owner.
 */
namespace Jalnolin.Authoring.Ui
{
	using System;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using static Extensions;
	using Keyframe = Jalnolin.Framework.Keyframe;

	public class AnimationKeyframeView : MonoBehaviour, IPointerDownHandler
	{
		[SerializeField]
		UnityEngine.UI.Text text = null;

		[SerializeField]
		Button deleteKeyframeButton = null;

		[SerializeField]
		GameObject backgroundImage = null;

		public Keyframe Data { get; set; }

		public bool IsOn { set => backgroundImage.SetActive(value); }

		public int Index { set => text.text = $"{"key".T()} {value + 1}"; }

		public Action<AnimationKeyframeView> OnClicked { get; set; }
		public Action<AnimationKeyframeView> OnDeleteClicked { get; set; }

		void Awake()
		{
			deleteKeyframeButton.onClick.AddListener(deleteKeyframeClicked);
		}

		/// <summary>
		/// This fires on pointer press rather than release and passes this view, so the owner knows
		/// which entry was chosen.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData) => OnClicked?.Invoke(this);

		void deleteKeyframeClicked() => OnDeleteClicked?.Invoke(this);
	}
}
