using UnityEngine;
using UnityEngine.UI;
using Jalnolin.Authoring.Actions;
using Jalnolin.Common;
using Jalnolin.Framework.Elements;
using Jalnolin.Framework;
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Ui
{
    /// <summary>
    /// Represents a toolbar above the primary workspace that represents useful tools for changing properties of the video element.
    /// </summary>
    public class VideoToolbar : ElementToolbar, IMessageReceiver<Framework.Page, Framework.Elements.Element>
    {
        #region Inspector Variables
        [Header("Video Options")]
        /// <summary>
        /// Name of the selected video.
        /// </summary>
        [SerializeField] private UnityEngine.UI.Text videoName;

        /// <summary>
        /// Width field.
        /// </summary>
        [SerializeField] private InputField widthField;

        /// <summary>
        /// Height field.
        /// </summary>
        [SerializeField] private InputField heightField;

        /// <summary>
        /// Toggle for auto playback of the video element.
        /// </summary>
        [SerializeField] private Toggle autoplayToggle;

        /// <summary>
        /// Toggle that when set to true indicates that the video element should loop playback.
        /// </summary>
        [SerializeField] private Toggle loopToggle;

        /// <summary>
        /// Toggle that when set to true indicates that the video element playback should be muted.
        /// </summary>
        [SerializeField] private Toggle muteToggle;

        /// <summary>
        /// Toggle that when set to true indicates that volume settings should be popped up.
        /// </summary>
        [SerializeField] private Toggle volumePopupToggle;

        /// <summary>
        /// Reference to the volume settings popup.
        /// </summary>
        [SerializeField] private FloatSliderPopup volumeChooser;

        /// <summary>
        /// Toggle that when set to true indicates that playback speed settings should be popped up.
        /// </summary>
        [SerializeField] private Toggle playbackSpeedToggle;

        /// <summary>
        /// Reference to the playback speed popup.
        /// </summary>
        [SerializeField] private FloatSliderPopup playbackSpeedChooser;

        /// <summary>
        /// Start time text field.
        /// </summary>
        [SerializeField] private InputField startTimeField;

        /// <summary>
        /// Preview button.
        /// </summary>
        [SerializeField] private TwoStateButton previewButton;

        /// <summary>
        /// Fit to left button.
        /// </summary>
        [SerializeField] private Button fitToLeftButton;

        /// <summary>
        /// Fit to right button.
        /// </summary>
        [SerializeField] private Button fitToRightButton;

        /// <summary>
        /// Container for a video player to detect media length.
        /// </summary>
        [SerializeField] private MediaPlayerContainer playerContainer;
        #endregion

        #region Private Fields
        /// <summary>
        /// Reference to the selected video.
        /// </summary>
        private Video selectedVideo;
        #endregion

        #region Unity Methods
        protected override void Awake()
        {
            base.Awake();
            fitToLeftButton.onClick.AddListener(fitToLeftClicked);
            fitToRightButton.onClick.AddListener(fitToRightClicked);
            // Hides the toolbar when an element is deleted. The observer is removed in OnDestroy.
            this.AddObserver(Events.ElementDeleted);
        }

        private void OnDestroy()
        {
            this.RemoveObserver(Events.ElementDeleted);
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Updates toolbar ui for a selected <see cref="Element"/> of type <see cref="Video"/>.
        /// </summary>
        /// <param name="element">Element to bind.</param>
        /// <param name="isDummy">True if element is a dummy, false otherwise.</param>
        public override void UpdateValues(Element element, bool isDummy = false)
        {
            // The base class stores the element that is used by the undo actions below.
            base.UpdateValues(element, isDummy);

            if(element == null)
            {
                gameObject.SetActive(false);
                return;
            }

            // The toolbar applies only to elements whose graphic has a Video component. Any other
            // element hides it.
            selectedVideo = element.Graphic.GetComponent<Video>();
            if (selectedVideo == null)
            {
                gameObject.SetActive(false);
                return;
            }
            // Listeners are detached while fields are filled, so setting the text and toggles does
            // not post undo actions or change the video.
            removeListeners();
            videoName.text = VideoLibrary.Instance.GetName(selectedVideo.Id);
            widthField.text = selectedVideo.VideoSize.x.ToString();
            heightField.text = selectedVideo.VideoSize.y.ToString();
            autoplayToggle.isOn = selectedVideo.IsAutoPlay;
            loopToggle.isOn = selectedVideo.IsLoop;
            muteToggle.isOn = selectedVideo.IsMute;
            startTimeField.text = selectedVideo.StartTime.ToString();
            // Reattached after filling. Each call pairs one add with one remove, so handlers are
            // never doubled.
            addListeners();

            // Dummy elements are shown read-only.
            widthField.interactable = !isDummy;
            heightField.interactable = !isDummy;
            autoplayToggle.interactable = !isDummy;
            loopToggle.interactable = !isDummy;
            muteToggle.interactable = !isDummy;
            startTimeField.interactable = !isDummy;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Fits the video to the right page.
        /// </summary>
        private void fitToRightClicked()
        {
            this.Post(Events.FitElementToPage, Framework.Page.Types.Right);
        }

        /// <summary>
        /// Fits the video to the left page.
        /// </summary>
        private void fitToLeftClicked()
        {
            this.Post(Events.FitElementToPage, Framework.Page.Types.Left);
        }

        /// <summary>
        /// Adds listeners to input fields.
        /// </summary>
        private void addListeners()
        {
            widthField.onEndEdit.AddListener(changeWidth);
            heightField.onEndEdit.AddListener(changeHeight);
            autoplayToggle.onValueChanged.AddListener(changeAutoplay);
            loopToggle.onValueChanged.AddListener(changeLoop);
            muteToggle.onValueChanged.AddListener(changeMute);
            volumePopupToggle.onValueChanged.AddListener(toggleVolumePopup);
            playbackSpeedToggle.onValueChanged.AddListener(toggleSpeedPopup);
            startTimeField.onEndEdit.AddListener(changeStartTime);
            previewButton.onClickedFirstState += previewClicked;
            previewButton.onClickedSecondState += stopClicked;
            // The preview state is synced to playback without firing the click callbacks.
            previewButton.CurrentState = selectedVideo.IsPlaying ? TwoStateButton.States.Second : TwoStateButton.States.First;
        }

        /// <summary>
        /// Removes listeners from input fields.
        /// </summary>
        private void removeListeners()
        {
            widthField.onEndEdit.RemoveListener(changeWidth);
            heightField.onEndEdit.RemoveListener(changeHeight);
            autoplayToggle.onValueChanged.RemoveListener(changeAutoplay);
            loopToggle.onValueChanged.RemoveListener(changeLoop);
            muteToggle.onValueChanged.RemoveListener(changeMute);
            volumePopupToggle.onValueChanged.RemoveListener(toggleVolumePopup);
            playbackSpeedToggle.onValueChanged.RemoveListener(toggleSpeedPopup);
            startTimeField.onEndEdit.RemoveListener(changeStartTime);
            previewButton.onClickedFirstState -= previewClicked;
            previewButton.onClickedSecondState -= stopClicked;
        }

        /// <summary>
        /// Stops video playback.
        /// </summary>
        private void stopClicked()
        {
            previewButton.CurrentState = TwoStateButton.States.First;
            selectedVideo.Stop();
        }

        /// <summary>
        /// Start video preview.
        /// </summary>
        private void previewClicked()
        {
            previewButton.CurrentState = TwoStateButton.States.Second;
            selectedVideo.Interact();
        }

        /// <summary>
        /// Fills a video player with element data.
        /// </summary>
        /// <param name="player">Player to fill.</param>
        private void fillPlayerData(ref UniversalMediaPlayer player)
        {
            player.Path = VideoLibrary.Instance.GetPath(selectedVideo.Id);
        }

        /// <summary>
        /// Changes start time of the selected element and pushes and action to certain stac.
        /// </summary>
        /// <param name="newValue">New start time string value.</param>
        private void changeStartTime(string newValue)
        {
            // Parsing uses the current culture's decimal format. Invalid text changes nothing.
            if (!float.TryParse(newValue, out float newStartTime))
            {
                this.ShowErrorDialog("error_parsing_video_start_time");
                return;
            }
            // The action is posted before the value is applied, presumably so it can capture the
            // previous value for undo.
            this.PostAction(new VideoStartTimeAction(element, newStartTime));
            selectedVideo.StartTime = newStartTime;
        }

        /// <summary>
        /// Enables or disables playback speed popup.
        /// </summary>
        /// <param name="newValue">Indicates if the setting should be enabled or disabled.</param>
        private void toggleSpeedPopup(bool newValue)
        {
            if (newValue)
            {
                // The first callback records an undo action when a value is committed. The second
                // applies values live while the popup is in use.
                playbackSpeedChooser.Open(selectedVideo.PlaybackSpeed, Config.MinVideoPlaybackSpeed, Config.MaxVideoPlaybackSpeed, (value) =>
               {
                   this.PostAction(new VideoPlaybackSpeedAction(element, value));
               }, (value) =>
               {
                   selectedVideo.PlaybackSpeed = value;
               }, "error_parsing_video_playback_speed");
            }
            else
            {
                playbackSpeedChooser.Close();
            }
        }

        /// <summary>
        /// Enables or disables volume popup.
        /// </summary>
        /// <param name="newValue">Indicates if the setting should be enabled or disabled.</param>
        private void toggleVolumePopup(bool newValue)
        {
            if (newValue)
            {
                // This follows the same pattern as playback speed: commit posts the action, and
                // the live callback sets the value.
                volumeChooser.Open(selectedVideo.Volume, Config.MinVideoVolume, Config.MaxVideoVolume, (value) =>
                {
                    this.PostAction(new VideoVolumeAction(element, value));
                }, (value) =>
                {
                    selectedVideo.Volume = value;
                }, "error_parsing_video_volume");
            }
            else
            {
                volumeChooser.Close();
            }
        }

        /// <summary>
        /// Changes mute settings of the selected element and pushes and action to certain stac.
        /// </summary>
        /// <param name="newValue">Indicates if the setting should be enabled or disabled.</param>
        private void changeMute(bool newValue)
        {
            // The action is posted before the property changes, so it can read the old state.
            this.PostAction(new VideoMuteAction(element, newValue));
            selectedVideo.IsMute = newValue;
        }

        /// <summary>
        /// Changes loop settings of the selected element and pushes and action to certain stac.
        /// </summary>
        /// <param name="newValue">Indicates if the setting should be enabled or disabled.</param>
        private void changeLoop(bool newValue)
        {
            this.PostAction(new VideoLoopAction(element, newValue));
            selectedVideo.IsLoop = newValue;
        }

        /// <summary>
        /// Changes autoplay settings of the selected element and pushes and action to certain stac.
        /// </summary>
        /// <param name="newValue">Indicates if the setting should be enabled or disabled.</param>
        private void changeAutoplay(bool newValue)
        {
            this.PostAction(new VideoAutoplayAction(element, newValue));
            selectedVideo.IsAutoPlay = newValue;
        }

        /// <summary>
        /// Changes height settings of the selected element and pushes and action to certain stac.
        /// </summary>
        /// <param name="newHeight">New height value as a string.</param>
        private void changeHeight(string newHeight)
        {
            float newValue = 0;

            if (!float.TryParse(newHeight, out newValue))
            {
                this.ShowErrorDialog("error_parsing_video_height");
                return;
            }
            // Only the height changes. Width is kept from the current size, so each edit records
            // one resize action.
            var newSize = new Vector2(selectedVideo.VideoSize.x, newValue);
            this.PostAction(new VideoResizeAction(element, newSize));
            selectedVideo.VideoSize = newSize;
        }

        /// <summary>
        /// Changes width settings of the selected element and pushes and action to certain stac.
        /// </summary>
        /// <param name="newWidth">New width value as a string.</param>
        private void changeWidth(string newWidth)
        {
            float newValue = 0;

            if(!float.TryParse(newWidth, out newValue))
            {
                this.ShowErrorDialog("error_parsing_video_width");
                return;
            }
            // Only the width changes. Height is kept from the current size.
            var newSize = new Vector2(newValue, selectedVideo.VideoSize.y);
            this.PostAction(new VideoResizeAction(element, newSize));
            selectedVideo.VideoSize = newSize;
        }

        /// <summary>
        /// Event code called when a external message is received from an object.
        /// </summary>
        /// <param name="messageType">Message type.</param>
        /// <param name="payload1">First message payload.</param>
        /// <param name="payload2">Second message payload.</param>
        public void onMessageReceived(int messageType, Framework.Page payload1, Framework.Elements.Element payload2)
        {
            // Only ElementDeleted is handled. Other message types are ignored.
            switch ((Events)messageType)
            {
                case Events.ElementDeleted:
                    gameObject.SetActive(false);
                    break;
            }
        }
        #endregion
    }
}
