/*
 * Loads still images, meaning image assets that are not GIFs, for an episode. Thumbnails are
 * stored as sprites in Thumbnails during initialization, and full textures are downloaded, named
 * and cached as sprites in AssetCache. One instance is kept in Instance, and it reloads asset data
 * on each Events.FetchImages message, the same message GifLibrary answers. When an image is not
 * cached, GetDefaultValue serves its thumbnail sprite or null.
 */
using Newtonsoft.Json;
using LanneTra.Utils;
using RestUtil = LanneTra.Utils.RestUtil;
using Prime31.MessageKitLite;
using Stories.Framework.Api;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Jalnolin.Common
{
    public class ImageLibrary : AssetLibrary<Sprite>, IMessageReceiver
    {
        #region implemented abstract members of AssetLibrary

        protected override string AssetType
        {
            get { return "image"; }
        }

        #endregion implemented abstract members of AssetLibrary

        public static ImageLibrary Instance
        {
            get;
            private set;
        }

        public Dictionary<int, Sprite> Thumbnails
        {
            get;
            private set;
        }

        #region interface functions

        /// <summary>
        /// Returns "_image_" when the id has no thumbnail, including after RefreshAssets or
        /// ResetLibrary has cleared them.
        /// </summary>
        public string GetAssetName(int id)
        {
            if (Thumbnails.ContainsKey(id))
                return Thumbnails[id].name;
            return "_image_";
        }

        #endregion interface functions

        #region implemented abstract members of AssetLibrary

        protected override void Awake()
        {
            // A duplicate removes only this component and returns early, skipping base setup, the
            // Thumbnails dictionary and the FetchImages subscription.
            if (Instance != null)
            {
                Destroy(this);

                return;
            }
            Instance = this;

            base.Awake();
            Thumbnails = new Dictionary<int, Sprite>();

            this.Observe(Events.FetchImages);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.StopObserving(Events.FetchImages);
        }

        /// <summary>
        /// Thumbnails are dropped before the base refresh so GetDefaultValue and GetAssetName
        /// cannot serve sprites from before it.
        /// </summary>
        public override void RefreshAssets()
        {
            Thumbnails.Clear();
            base.RefreshAssets();
        }

        public override void ResetLibrary()
        {
            Thumbnails.Clear();
            base.ResetLibrary();
        }

        /// <summary>
        /// Returns null rather than a placeholder when there is no thumbnail, unlike GifLibrary,
        /// which falls back to the configured default.
        /// </summary>
        protected override Sprite GetDefaultValue(int assetId)
        {
            if (Thumbnails.ContainsKey(assetId))
                return Thumbnails[assetId];
            else
                return null;
        }

        protected override void FetchAsset(int episodeId, int assetId, Action<Sprite> onAssetFetched = null, Action<RestUtil.RestCallError> onError = null)
        {
            RestManager.GetTexture(
              episodeId,
              assetId,
              (texture) =>
              {
                  var t = texture as Texture2D;
                  // A fetch that ends after ResetLibrary finds no AssetData entry and keeps the
                  // texture's own name.
                  if (AssetData.ContainsKey(assetId))
                      t.name = AssetData[assetId].Name;
                  var sprite = t.ToSprite();

                  // Unlike GifLibrary, the sprite is cached in every application mode, and the
                  // callback receives the value just stored.
                  if (AssetCache.ContainsKey(assetId))
                      AssetCache[assetId] = sprite;
                  else
                      AssetCache.Add(assetId, sprite);

                  if (onAssetFetched != null)
                      onAssetFetched(AssetCache[assetId]);
              },
              (error) =>
              {
                  // A failure still calls onAssetFetched with null, so PreloadAsset's callback
                  // runs and preload progress advances.
                  Debug.LogWarningFormat("Error fetching image #{0}: {1}", assetId, error.Response != null ? error.Response.Message : error.Error);
                  if (onAssetFetched != null)
                      onAssetFetched(null);
                  if (onError != null)
                      onError(error);
              });
        }

        /// <summary>
        /// Keeps images that are not GIFs, the complement of GifLibrary's filter within image
        /// assets.
        /// </summary>
        protected override List<Asset> FilterAssets(List<Asset> assets)
        {
            return assets.FindAll(x => x.Type.IsImage && !x.Type.IsGif);
        }

        /// <summary>
        /// On success the progress message shows AssetCounter + 1 of TotalAssets, read before
        /// OnAssetInitialized. On failure a copy of the default thumbnail is stored. Both paths end
        /// in OnAssetInitialized.
        /// </summary>
        protected override void InitializeAsset(int episodeId, int assetId)
        {
            RestManager.GetThumb(
              episodeId,
              assetId,
              (texture) =>
              {
                  if (AssetData.ContainsKey(assetId))
                      texture.name = AssetData[assetId].Name;
                  cacheSpriteThumb(assetId, texture.ToSprite());
                  this.Post(Events.ShowLoadingScreen, "loading_thumbs", (AssetCounter + 1).ToString(), TotalAssets.ToString());
                  OnAssetInitialized();
              },
              (error) =>
              {
                  cacheSpriteThumb(assetId, Config.DefaultThumbnail.Copy(AssetData[assetId].Name));
                  Debug.LogWarningFormat("Error fetching thumb #{0}: {1}", assetId, error.Response != null ? error.Response.Message : error.Error);
                  OnAssetInitialized();
              });
        }

        /// <summary>
        /// Overwrites any thumbnail already stored for the id instead of failing on the duplicate
        /// key.
        /// </summary>
        private void cacheSpriteThumb(int assetId, Sprite sprite)
        {
            if (Thumbnails.ContainsKey(assetId))
                Thumbnails[assetId] = sprite;
            else
                Thumbnails.Add(assetId, sprite);
        }

        protected override void PreloadAsset(int episodeId, int assetId)
        {
            // Because this empty-named entry replaces any existing one, FetchAsset renames the
            // downloaded texture to an empty string.
            AssetData[assetId] = new Asset { Id = assetId, Name = string.Empty };
            FetchAsset(
              episodeId,
              assetId,
              (sprite) =>
              {
                  this.Post(Events.ShowLoadingScreen, "loading_images", (AssetCounter + 1).ToString(), TotalAssets.ToString());
                  OnAssetPreloaded();
              });
        }

        /// <summary>
        /// Any message other than FetchImages is ignored.
        /// </summary>
        public void onMessageReceived(int messageType)
        {
            switch ((Events)messageType)
            {
                case Events.FetchImages:
                    FetchAssetData();
                    break;
            }
        }

        #endregion implemented abstract members of AssetLibrary
    }
}
