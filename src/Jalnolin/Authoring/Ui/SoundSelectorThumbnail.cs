/*
 * Shows one row of the sound list: the sound's name and length, a selection indicator and a
 * preview button with two states. Clicks are passed to the owning dialog through OnClick and
 * OnDoubleClick. The preview plays the clip once on the AudioSource given by the owner and returns
 * the button to its first state when the clip ends or when stop is pressed.
 */
#region

using Prime31.MessageKitLite;
using Jalnolin.Common;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

namespace Jalnolin.Authoring.Ui
{
    public class SoundSelectorThumbnail : MonoBehaviour, IPointerClickHandler
    {
        #region Fields

        public Action<SoundSelectorThumbnail> OnClick;
        public Action<SoundSelectorThumbnail> OnDoubleClick;
        public Action<SoundData> OnPreviewClicked;
        public Action OnStopClicked;

        #endregion

        #region Fields

        [SerializeField]
        private GameObject selectionIndicator;
        [SerializeField]
        private UnityEngine.UI.Text nameDisplay;
        [SerializeField]
        private TwoStateButton previewButton;

        private SoundData soundData;
        private AudioSource audioSource;
        #endregion

        #region Properties

        public SoundData SoundData
        {
            get
            {
                return soundData;
            }
            set
            {
                soundData = value;
                // Also renames the GameObject after the sound. For example, a sound "Rain" of
                // length 3.5 is shown as "Rain (3.5s)".
                name = value.Name;
                nameDisplay.text = $"{value.Name} ({value.Length}s)";
            }
        }

        /// <summary>
        /// Must be set before the preview is used; SoundSelector sets it right after spawning.
        /// </summary>
        public AudioSource AudioSource
        {
            set
            {
                audioSource = value;
            }
        }

        public bool IsSelected
        {
            set
            {
                selectionIndicator.SetActive(value);
            }
        }

        #endregion

        #region Unity

        [SerializeField]
        protected virtual void Awake()
        {
            IsSelected = false;
            // The first state of the button starts playback and the second state stops it.
            previewButton.onClickedFirstState += playSound;
            previewButton.onClickedSecondState += stopSound;
        }

        void playSound()
        {
            // Switches to the stop state immediately, before the clip is available.
            previewButton.CurrentState = TwoStateButton.States.Second;
            // Playback starts from the clip returned here, or from the callback when GetAsset
            // provides it that way.
            var returnedClip = AudioLibrary.Instance.GetAsset(soundData.Id, clip =>
            {
                StartCoroutine(playWithCallback(clip));
            });
            if(returnedClip != null)
            {
                StartCoroutine(playWithCallback(returnedClip));
            }
            if (OnPreviewClicked != null)
            {
                OnPreviewClicked(soundData);
            }
        }

        IEnumerator playWithCallback(AudioClip clip)
        {
            audioSource.PlayOneShot(clip);
            // Waits for the clip's length, then restores the play state; StopAllCoroutines in
            // stopSound cancels this wait.
            yield return new WaitForSeconds(clip.length);
            previewButton.CurrentState = TwoStateButton.States.First;
        }

        void stopSound()
        {
            this.previewButton.CurrentState = TwoStateButton.States.First;
            // Stopping the coroutines keeps an earlier wait from resetting the button later.
            this.StopAllCoroutines();

            if (this.audioSource.isPlaying)
            {
                this.audioSource.Stop();
            }

            if (OnStopClicked != null)
            {
                OnStopClicked();
            }
        }
        #endregion

        #region Mouse events

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity raises a click with count 1 and then one with count 2 for a double-click, so
            // OnClick always fires before OnDoubleClick.
            if (eventData.clickCount == 1 && OnClick != null)
            {
                OnClick(this);
            }

            if(eventData.clickCount == 2 && OnDoubleClick != null)
            {
                OnDoubleClick(this);
            }
        }        

        #endregion
    }
}
