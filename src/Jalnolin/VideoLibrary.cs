/*
 * Keeps the video assets of the loaded episodes, where each cached value is the video's API path.
 * A thumbnail sprite is fetched for each video. Only one instance serves through Instance. It
 * reloads its asset data whenever a FetchVideos message is posted, and it clears the thumbnails
 * whenever the base library is refreshed or reset.
 */
using Jalnolin.Common;
using LanneTra.Utils.RestUtil;
using Prime31.MessageKitLite;
using Stories.Framework.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalnolin
{
    /// <summary>
    /// Library of videos. Videos are streamed by the media players, so the cached asset is the
    /// video's API path; the thumbnails are fetched for the video selector.
    /// </summary>
    public class VideoLibrary : AssetLibrary<string>, IMessageReceiver
    {
        public static VideoLibrary Instance { get; private set; }

        public Dictionary<int, Sprite> Thumbnails { get; private set; }

        protected override string AssetType { get { return "video"; } }

        public string GetPath(int id)
        {
            // An id that no episode lists gives null rather than a path.
            if (!AssetEpisodeMap.Any(x => x.Value.Contains(id)))
                return null;
            return RestManager.GetAssetPath(GetEpisodeIdForAsset(id), id);
        }

        public string GetName(int id)
        {
            if (AssetData.ContainsKey(id))
                return AssetData[id].Name;
            // An unknown id gives the fixed name "_video_", as GetAssetName also does.
            return "_video_";
        }

        public string GetAssetName(int id)
        {
            if (Thumbnails.ContainsKey(id))
                return Thumbnails[id].name;
            return "_video_";
        }

        protected override void Awake()
        {
            if (Instance != null)
            {
                Destroy(this);
                return;
            }
            // A duplicate returns before this point, so it never runs base.Awake, gets no
            // thumbnail dictionary and does not observe FetchVideos.
            Instance = this;
            base.Awake();
            Thumbnails = new Dictionary<int, Sprite>();

            this.Observe(Events.FetchVideos);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.StopObserving(Events.FetchVideos);
        }

        public override void RefreshAssets()
        {
            // Thumbnails are cleared first, and the base refresh then fills them again through
            // InitializeAsset.
            Thumbnails.Clear();
            base.RefreshAssets();
        }

        public override void ResetLibrary()
        {
            Thumbnails.Clear();
            base.ResetLibrary();
        }

        protected override string GetDefaultValue(int assetId)
        {
            return null;
        }

        protected override List<Asset> FilterAssets(List<Asset> assets)
        {
            // Only assets whose type is a video are kept for this library.
            return assets.FindAll(x => x.Type.IsVideo);
        }

        protected override void InitializeAsset(int episodeId, int assetId)
        {
            // Both the success and the error path call OnAssetInitialized, so a failed thumbnail
            // still counts as initialized, using a copy of the default thumbnail under the asset's
            // name.
            RestManager.GetThumb(episodeId, assetId, (texture) =>
            {
                texture.name = AssetData[assetId].Name;
                Thumbnails[assetId] = texture.ToSprite();
                OnAssetInitialized();
            }, (error) =>
            {
                Thumbnails[assetId] = Config.DefaultThumbnail.Copy(AssetData[assetId].Name);
                OnAssetInitialized();
            });
        }

        /// <summary>
        /// Nothing is downloaded: the path is known at once and the player streams it.
        /// </summary>
        protected override void FetchAsset(int episodeId, int assetId, Action<string> onAssetFetched = null, Action<RestCallError> onError = null)
        {
            // The callback receives the same path that was just cached, and it is skipped when
            // null.
            AssetCache[assetId] = RestManager.GetAssetPath(episodeId, assetId);
            if (onAssetFetched != null)
                onAssetFetched(AssetCache[assetId]);
        }

        protected override void PreloadAsset(int episodeId, int assetId)
        {
            // There is nothing to preload, so it reports done at once.
            OnAssetPreloaded();
        }

        public void onMessageReceived(int messageType)
        {
            // Other message ids are ignored.
            if (messageType == (int)Events.FetchVideos)
            {
                FetchAssetData();
            }
        }
    }
}
