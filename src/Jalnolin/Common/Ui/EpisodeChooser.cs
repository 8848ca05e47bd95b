/*
 * Episode picker built on GenericChooser that shows each episode by its Title and passes the
 * chosen-episode and optional cancel callbacks through unchanged.
 */
using System;
using System.Collections.Generic;
using Stories.Framework.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Common.Ui {
    [Serializable]
    public class EpisodeChooser : GenericChooser<Episode> {
        
        public void Open(List<Episode> episodes, Action<Episode> onEpisodeChosen,Action onCancelClicked=null) { 
            base.Open(episodes, displayDelegate, onEpisodeChosen, onCancelClicked);
        } 
        
        private string displayDelegate(Episode episode) {
            return episode.Title;
        }
    }
}
