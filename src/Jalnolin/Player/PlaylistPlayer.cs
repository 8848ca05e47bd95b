/*
 * Plays one spread's audio ids in order through the required AudioSource. Init stores the book,
 * and StartPlaylist takes that spread's PlaylistIds and starts playSounds. playSounds fetches each
 * clip from the audio library, plays it, waits its length plus 0.1 seconds and advances
 * currentSound. A clip that is still loading ends the coroutine, and its load callback starts a
 * new one at the same index unless StopPlaylist has set forcedStop.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LanneTra.Utils.RestUtil;

using Jalnolin.Common;
using Jalnolin.Framework;

namespace Jalnolin.Player
{
    [RequireComponent(typeof(AudioSource))]
    public class PlaylistPlayer : MonoBehaviour
    {
        private AudioSource audioSource;

        private List<int> currentPlaylist;
        private bool forcedStop;

        private AudioClip currentClip;
        /// <summary>
        /// Index into the playlist, shared by every restarted coroutine, so a restart resumes at
        /// the clip that was loading.
        /// </summary>
        private int currentSound;

        public bool IsPlaying
        {
            get { return audioSource.isPlaying; }
        }

        public Book BookData
        {
            private get; set;
        }

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        public void Init(Book bookData)
        {
            BookData = bookData;
        }

        public void StartPlaylist(int spreadIndex)
        {
            // Cleared so that load callbacks from this start can restart playback.
            forcedStop = false;

            currentPlaylist = BookData.Spreads[spreadIndex].PlaylistIds;
            if (currentPlaylist == null || currentPlaylist.Count == 0) { return; }

            currentSound = 0;
            StartCoroutine(playSounds());
        }

        public IEnumerator playSounds()
        {
            // The loop counter only limits iterations; currentSound picks the clip. With three
            // clips and clip 2 loading late, the restarted coroutine plays clip 2, moves to 3 and
            // stops at the range check.
            for (int i = 0; i < currentPlaylist.Count; i++)
            {
                if (!currentPlaylist.InRange(currentSound)) { yield break; }
                
                // A clip not yet loaded returns null and the callback starts this coroutine again,
                // for the same playlist only; the null case ends this one.
                var playlist = currentPlaylist;
                currentClip = AudioLibrary.Instance.GetAsset(currentPlaylist[currentSound], (AudioClip clip) =>
                {
                    if(!forcedStop && playlist == currentPlaylist){ StartCoroutine(playSounds()); }
                }, (RestCallError restError) => {
                    Debug.Log(restError.Code);
                });
                
                if (currentClip != null)
                {
                    Debug.LogFormat("playing sound: {0} out of {1}, Name: {2}, Length: {3} seconds", currentSound + 1, currentPlaylist.Count, currentClip.name, currentClip.length);
                    audioSource.PlayOneShot(currentClip);

                    yield return new WaitForSeconds(currentClip.length + 0.1f);

                    currentClip = null;
                    currentSound++;
                }
                else { yield break; }
            }
        }

        public void StopPlaylist()
        {
            // Between clips, while the wait runs, only the coroutine is left to stop.
            if (audioSource.isPlaying) { audioSource.Stop(); }
            
            forcedStop = true;
            StopAllCoroutines();
        }
    }
}
