/*
 * Specializes the asset library for audio from a single scene-wide instance, keeping a SoundData
 * record for each audio asset next to the base metadata. Initialization only creates these records
 * and reports progress to the loading screen. The clip itself is downloaded on demand by
 * FetchAsset, converted by Mp3Converter from the downloaded bytes, named and cached. PreloadAsset
 * instead registers placeholder metadata and downloads each clip straight away, counting each
 * completion toward AssetsPreloaded. A FetchSounds message runs FetchAssetData.
 */
using LanneTra.Utils.RestUtil;
using Prime31.MessageKitLite;
using Stories.Framework.Api;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

namespace Jalnolin.Common
{
    public class AudioLibrary : AssetLibrary<AudioClip>, IMessageReceiver
    {
        public static AudioLibrary Instance { get; private set; }

        public Dictionary<int, SoundData> Sounds { get; private set; }

        protected override string AssetType { get { return "audio"; } }

        [SerializeField]
        private AudioClip defaultAudioClip;

        /// <summary>
        /// A duplicate instance returns before base.Awake, so it never subscribes to EpisodeLoaded.
        /// </summary>
        protected override void Awake()
        {
            if (Instance != null)
            {
                Destroy(this);
                return;
            }
            Instance = this;
            base.Awake();
            this.Sounds = new Dictionary<int, SoundData>();

            this.Observe(Events.FetchSounds);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.StopObserving(Events.FetchSounds);
        }

        /// <summary>
        /// Sounds is cleared so that re-initialization can call Sounds.Add again, since
        /// Dictionary.Add throws on an existing key.
        /// </summary>
        public override void RefreshAssets()
        {
            this.Sounds.Clear();
            base.RefreshAssets();
        }

        public override void ResetLibrary()
        {
            this.Sounds.Clear();
            base.ResetLibrary();
        }

        /// <summary>
        /// GetAsset therefore returns null while a clip is still loading.
        /// </summary>
        protected override AudioClip GetDefaultValue(int assetId)
        {
            return null;
        }

        protected override List<Asset> FilterAssets(List<Asset> assets)
        {
            return assets.FindAll(x => x.Type.IsSound);
        }

        /// <summary>
        /// Posts progress as the number about to finish. For example, a counter of 2 with 5 assets
        /// shows 3 of 5 before OnAssetInitialized raises the counter to 3.
        /// </summary>
        protected override void InitializeAsset(int episodeId, int assetId)
        {
            this.Post(Events.ShowLoadingScreen, "initializing_sounds", (AssetCounter + 1).ToString(), TotalAssets.ToString());
            Sounds.Add(assetId, new SoundData{
                Id = assetId,
                Name = AssetData[assetId].Name,
                Length = 0f,
                Type = AudioType.MPEG
            });
            OnAssetInitialized();
        }

        /// <summary>
        /// Sounds must already hold the id, because it supplies the AudioType; otherwise the lookup
        /// throws KeyNotFoundException.
        /// </summary>
        protected override void FetchAsset(int episodeId, int assetId, Action<AudioClip> onSoundFetched = null, Action<RestCallError> onError = null)
        {
            RestManager.GetSoundRaw(episodeId, assetId, Sounds[assetId].Type, (DownloadHandlerAudioClip handler) => {

                var soundClip = this.handleResponse(handler, assetId);

                if (onSoundFetched != null)
                {
                    onSoundFetched.Invoke(soundClip);
                }

            }, (RestCallError error) => {
                this.ShowErrorDialog(error.Response != null ? error.Response.Message : "error_request_failed".T(error.Code, error.Error));
                Debug.LogWarningFormat("Error fetching sound #{0}: {1}", assetId, error.Response != null ? error.Response.Message : error.Error);

                // A failure still calls the success callback with null, so PreloadAsset, which
                // passes only that callback, counts the asset anyway. Through GetAsset, the
                // callers' fetched callbacks receive null and their error callbacks run
                // afterwards.
                if (onSoundFetched != null)
                {
                    onSoundFetched.Invoke(null);
                }

                if (onError != null)
                {
                    onError.Invoke(error);
                }
            });
        }

        private AudioClip handleResponse(DownloadHandlerAudioClip response, int assetId)
        {
            var soundClip = Mp3Converter.FromMp3Data(response.data);
            // Throws if the clip is null. The clip takes the name stored in Sounds, unless a
            // ResetLibrary during the fetch cleared it.
            if (Sounds.ContainsKey(assetId))
            {
                soundClip.name = Sounds[assetId].Name;
            }
            // An existing entry is overwritten, so a refetch replaces the cached clip.
            if (AssetCache.ContainsKey(assetId))
            {
                AssetCache[assetId] = soundClip;
            }
            else {
                AssetCache.Add(assetId, soundClip);
            }
            return soundClip;
        }

        protected override void PreloadAsset(int episodeId, int assetId)
        {
            // The indexer overwrites any existing entry, which lets assetExists accept the id
            // later, and the empty name carries over to the clip.
            AssetData[assetId] = new Asset
            {
                Id = assetId,
                Name = string.Empty
            };
            Sounds.Add(assetId, new SoundData
            {
                Id = assetId,
                Name = string.Empty,
                Type = AudioType.MPEG
            });
            FetchAsset(episodeId, assetId, (AudioClip clip) => {
                // Posted before OnAssetPreloaded increments the counter, so it shows the count
                // including this clip.
                this.Post(Events.ShowLoadingScreen, "loading_sounds", (AssetCounter + 1).ToString(), TotalAssets.ToString());
                OnAssetPreloaded();
            });
        }

        /// <summary>
        /// FetchAssetData does nothing once the library is initialized.
        /// </summary>
        public void onMessageReceived(int messageType)
        {
            if (messageType == (int)Events.FetchSounds)
            {
                FetchAssetData();
            }
        }
    }
}
