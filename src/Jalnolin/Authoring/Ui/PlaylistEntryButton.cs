/*
 * A sound thumbnail row with an extra remove button. The button reports the row itself through
 * OnRemoveClicked, so the owner knows which entry to drop.
 */
namespace Jalnolin.Authoring.Ui
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class PlaylistEntryButton : SoundSelectorThumbnail
    {
        [SerializeField]
        private Button removeButton;

        public Action<PlaylistEntryButton> OnRemoveClicked;

        protected override void Awake()
        {
            base.Awake();

            this.removeButton.onClick.AddListener(this.removeClicked);
        }

        private void removeClicked()
        {
            if (this.OnRemoveClicked != null)
            {
                this.OnRemoveClicked(this);
            }
        }
    }
}
