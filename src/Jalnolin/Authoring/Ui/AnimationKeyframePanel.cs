/*
 * Edits the timing and sound settings of one keyframe and shows them in its input fields.
 * Assigning Data fills the inputs, and the first assignment also wires the input listeners, so no
 * edit is reported before a keyframe is set. Each edit is written into the shared keyframe object
 * and reported whole through OnNonTransformDataChanged. The preview button starts a coroutine that
 * keeps the button in its stop state for the keyframe's duration, while actual playback is left to
 * the OnPreviewClicked and OnStopClicked handlers.
 */
namespace Jalnolin.Authoring.Ui
{
	using System;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;
	using Jalnolin.Common;
	using static Extensions;
	using static Jalnolin.Common.AudioLibrary;
	using Keyframe = Jalnolin.Framework.Keyframe;

	public class AnimationKeyframePanel : MonoBehaviour
	{
		[SerializeField]
		UnityEngine.UI.Text header = null;

		[SerializeField]
		PlusMinusInput delayInput = null;

		[SerializeField]
		PlusMinusInput durationInput = null;

		[SerializeField]
		Button selectSoundButton = null;

		[SerializeField]
		Toggle loopSoundToggle = null;

		[SerializeField]
		PlusMinusInput soundDelayInput = null;

		[SerializeField]
		TwoStateButton previewAnimationButton = null;

		Keyframe data;

		bool initialized = false;

		/// <summary>
		/// The index is zero-based and the header shows it plus one; it must be set before Data for
		/// the header to be right.
		/// </summary>
		public int Index { private get; set; }
		public Keyframe Data
		{
			get => data;
			set
			{
				data = value;
				updateData();
			}
		}
		public Action<AnimationKeyframePanel> OnSaveTransformClicked;
		public Action<Keyframe> OnNonTransformDataChanged;
		public Action<AnimationKeyframePanel> OnDeleteClicked;
		public Action<AnimationKeyframePanel> OnVisualizeClicked;
		public Action OnPreviewClicked;
		public Action OnStopClicked;

		public SoundSelector SoundSelector { private get; set; }

		/// <summary>
		/// This property is write-only: it stores the sound id, shows the sound's name or a
		/// localized prompt when the id is null, and disables sound delay and looping only when the
		/// id is 0.
		/// </summary>
		int? soundId
		{
			set
			{
				data.Sound.Id = value;

				if (selectSoundButton != null)
					selectSoundButton.GetComponentInChildren<UnityEngine.UI.Text>(true).text = value.HasValue ? AudioLibrary.Instance.Sounds[value.Value].Name : "choose_sound".T();

				if (soundDelayInput != null)
					soundDelayInput.interactable = value != 0 || value == null;

				if (loopSoundToggle != null)
					loopSoundToggle.interactable = value != 0 || value == null;
			}
		}

		void initialize()
		{
			soundDelayInput.ParseErrorMessage = "error_parsing_animation_sound_delay";
			soundDelayInput.OnValueChanged += soundDelayChanged;
			// The sound delay cannot be set past the keyframe's duration, and durationChanged
			// keeps this limit current.
			soundDelayInput.MaxValue = data.Duration;

			durationInput.ParseErrorMessage = "error_parsing_animation_duration";
			durationInput.OnValueChanged += durationChanged;

			delayInput.ParseErrorMessage = "error_parsing_animation_start_time";
			delayInput.OnValueChanged += delayChanged;

			selectSoundButton.onClick.AddListener(selectSoundClicked);

			loopSoundToggle.onValueChanged.AddListener(loopSoundChanged);

			previewAnimationButton.onClickedFirstState += previewAnimationClicked;
			previewAnimationButton.onClickedSecondState += stopAnimationClicked;

			initialized = true;
		}

		void delayChanged(float value) => dataChanged(ref data.Delay, value);
		void durationChanged(float value)
		{
			soundDelayInput.MaxValue = value;

			dataChanged(ref data.Duration, value);
		}
		/// <summary>
		/// The value is clamped to the range from 0 to Duration, so with a duration of 2 an input
		/// of 3.5 stores 2.
		/// </summary>
		void soundDelayChanged(float value) => dataChanged(ref data.Sound.Delay, Mathf.Clamp(value, 0f, data.Duration));
		/// <summary>
		/// Writes the chosen field of the keyframe through the reference, then reports the whole
		/// keyframe.
		/// </summary>
		void dataChanged(ref float entry, float value)
		{
			entry = value;

			OnNonTransformDataChanged?.Invoke(data);
		}

		void loopSoundChanged(bool value)
		{
			data.Sound.Loop = value;

			OnNonTransformDataChanged?.Invoke(data);
		}
		void selectSoundClicked()
		{
			// Removing the sound clears the id to null, while confirming stores the chosen asset
			// id.
			SoundSelector.Open(Data.Sound.Id, onRemoveClicked: () =>
			{
				changeSound(null);
			}, onOkClicked: (assetId) =>
			{
				changeSound(assetId);
			});
		}
		void changeSound(int? selectedSound)
		{
			soundId = selectedSound;

			OnNonTransformDataChanged?.Invoke(data);
		}

		void previewAnimationClicked() => StartCoroutine(previewAnimation());

		IEnumerator previewAnimation()
		{
			previewAnimationButton.CurrentState = TwoStateButton.States.Second;

			OnPreviewClicked?.Invoke();

			// The wait covers only the duration, not the keyframe's delay, before the play state
			// shows again.
			yield return new WaitForSeconds(data.Duration);

			previewAnimationButton.CurrentState = TwoStateButton.States.First;
		}

		void stopAnimationClicked()
		{
			previewAnimationButton.CurrentState = TwoStateButton.States.First;

			OnStopClicked?.Invoke();
		}

		void updateData()
		{
			// Listeners are wired once, on the first assignment of Data.
			if (!initialized)
				initialize();

			header.text = $"{"key".T()} {Index + 1}";

			soundId = data.Sound.Id;

			delayInput.Value = data.Delay;
			durationInput.Value = data.Duration;
			soundDelayInput.Value = data.Sound.Delay;
			loopSoundToggle.isOn = data.Sound.Loop;
		}
	}
}
