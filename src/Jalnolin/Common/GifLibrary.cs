/*
 * Loads GIF assets for an episode. During initialization, thumbnails are stored as sprites in
 * Thumbnails. Full animations are downloaded as raw bytes and decoded by a UniGif coroutine into
 * GifData frames. A single live instance is kept in Instance, and it reloads asset data whenever
 * an Events.FetchImages message arrives. When a GIF is requested but not cached, GetDefaultValue
 * wraps the thumbnail, or the configured default thumbnail, as a one-frame GifData.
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
    public class GifLibrary : AssetLibrary<GifData>, IMessageReceiver
    {
        #region implemented abstract members of AssetLibrary

        /// <summary>
        /// Returns the same "image" type as ImageLibrary, so the two libraries are told apart by
        /// FilterAssets, not by this value.
        /// </summary>
        protected override string AssetType
        {
            get { return "image"; }
        }

        #endregion implemented abstract members of AssetLibrary

        public static GifLibrary Instance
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
        /// Returns the stored thumbnail sprite's name, or "_gif_" when the id has no thumbnail (for
        /// example after ResetLibrary has cleared them).
        /// </summary>
        public string GetAssetName(int id)
        {
            if (Thumbnails.ContainsKey(id))
                return Thumbnails[id].name;
            return "_gif_";
        }

        #endregion interface functions

        #region implemented abstract members of AssetLibrary

        protected override void Awake()
        {
            // A second GifLibrary removes only this component, not its GameObject, and returns
            // before base setup. It therefore never creates Thumbnails or subscribes to
            // FetchImages.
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
        /// Thumbnails are cleared before the base reset so GetAssetName and GetDefaultValue cannot
        /// return sprites from an earlier load.
        /// </summary>
        public override void ResetLibrary()
        {
            Thumbnails.Clear();
            base.ResetLibrary();
        }

        /// <summary>
        /// On failure the callback still gets null so a waiting caller is never left hanging, and
        /// the preload count still advances.
        /// </summary>
        protected override void FetchAsset(int episodeId, int assetId, Action<GifData> onAssetFetched = null, Action<RestUtil.RestCallError> onError = null)
        {
            // Asks for the raw response bytes rather than a texture and hands them to decodeGif.
            // onAssetFetched is called from the decode callback, so the caller also waits for
            // decoding to finish.
            RestManager.GetTextureRaw(
              episodeId,
              assetId,
              (handler) =>
              {
                  decodeGif(assetId, handler.data, onAssetFetched);
              },
              (error) =>
              {
                  // The dialog shows the server's message when the response carries one; otherwise
                  // it shows the localized "error_request_failed" text formatted with the error
                  // code and error.
                  this.ShowErrorDialog(error.Response != null ? error.Response.Message : "error_request_failed".T(error.Code, error.Error));
                  Debug.LogWarningFormat("Error fetching gif #{0}: {1}", assetId, error.Response != null ? error.Response.Message : error.Error);
                  if (onAssetFetched != null)
                      onAssetFetched(null);
                  if (onError != null)
                      onError(error);
              });
        }

        /// <summary>
        /// Decoding runs as a coroutine on this component, so the result arrives asynchronously
        /// through the UniGif callback with the frame list, loop count and size.
        /// </summary>
        private void decodeGif(int assetId, byte[] data, Action<GifData> onGifDecoded = null)
        {
            StartCoroutine(
              UniGif.GetTextureListCoroutine(data,
                (gifTexList, loopCount, width, height) =>
                {
                    GifData gifData = new GifData
                    {
                        Textures = gifTexList,
                        Height = height,
                        Width = width,
                        LoopCount = loopCount
                    };
                    // The decoded GIF is kept in AssetCache only in Player mode. In any other mode
                    // it reaches only the callback.
                    if (Config.ApplicationMode == ApplicationMode.Player)
                    {
                        if (AssetCache.ContainsKey(assetId))
                            AssetCache[assetId] = gifData;
                        else
                            AssetCache.Add(assetId, gifData);
                    }
                    if (onGifDecoded != null)
                        onGifDecoded(gifData);
                }));
        }

        /// <summary>
        /// Keeps only assets whose type is a GIF. ImageLibrary's filter excludes these, so no asset
        /// passes both filters.
        /// </summary>
        protected override List<Asset> FilterAssets(List<Asset> assets)
        {
            return assets.FindAll(x => x.Type.IsGif);
        }

        /// <summary>
        /// Builds a one-frame GifData from the stored thumbnail, or from Config.DefaultThumbnail
        /// with a warning when there is none. Width, Height and LoopCount are left unset in both
        /// cases.
        /// </summary>
        protected override GifData GetDefaultValue(int assetId)
        {
            if (!Thumbnails.ContainsKey(assetId))
            {
                Debug.LogWarningFormat("Gif {0} not in dictionary", assetId);
                var gifList = new List<UniGif.GifTexture>();
                gifList.Add(new UniGif.GifTexture(Config.DefaultThumbnail.texture, 0));
                var gifData = new GifData
                {
                    Textures = gifList
                };
                return gifData;
            }
            else
            {
                var gifList = new List<UniGif.GifTexture>();
                gifList.Add(new UniGif.GifTexture(Thumbnails[assetId].texture, 0));
                var gifData = new GifData
                {
                    Textures = gifList
                };
                return gifData;
            }
        }

        /// <summary>
        /// Both outcomes end in OnAssetInitialized, but only success posts a progress message.
        /// AssetCounter is read before that call, so a counter of 4 with 10 total shows "5" of
        /// "10".
        /// </summary>
        protected override void InitializeAsset(int episodeId, int assetId)
        {
            RestManager.GetThumb(
              episodeId,
              assetId,
              (texture) =>
              {
                  texture.name = AssetData[assetId].Name;
                  cacheSpriteThumb(assetId, texture.ToSprite());
                  this.Post(Events.ShowLoadingScreen, "loading_thumbs", (AssetCounter + 1).ToString(), TotalAssets.ToString());
                  OnAssetInitialized();
              },
              (error) =>
              {
                  // On failure, a copy of the default thumbnail made with the asset's name is
                  // stored, so GetDefaultValue still finds a sprite for this id.
                  cacheSpriteThumb(assetId, Config.DefaultThumbnail.Copy(AssetData[assetId].Name));
                  Debug.LogWarningFormat("Error fetching thumb #{0}: {1}", assetId, error.Response != null ? error.Response.Message : error.Error);
                  OnAssetInitialized();
              });
        }

        /// <summary>
        /// Replaces an existing thumbnail for the id instead of throwing on a duplicate key, as Add
        /// alone would.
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
            // Records the asset with an empty name, replacing any entry already stored for this
            // id.
            AssetData[assetId] = new Asset { Id = assetId, Name = string.Empty };
            FetchAsset(
              episodeId,
              assetId,
              (data) =>
              {
                  this.Post(Events.ShowLoadingScreen, "loading_gifs", (AssetCounter + 1).ToString(), TotalAssets.ToString());
                  OnAssetPreloaded();
              });
        }

        /// <summary>
        /// Messages other than FetchImages are ignored. ImageLibrary reacts to the same message, so
        /// one post reloads both libraries.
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
