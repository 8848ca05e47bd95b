/*
 * Serves as the base for per-type asset libraries: it learns the asset ids of each episode, loads
 * their metadata, has the subclass initialize each asset, and fetches content on demand. Ids
 * arrive from an EpisodeLoaded message or from the REST calls in FetchAssetData. Both paths run
 * AddAssets and then addAssetData, which fills AssetData and runs DoInitialization. Subclasses
 * report progress through OnAssetInitialized or OnAssetPreloaded, and these set IsInitialized or
 * AssetsPreloaded when the shared AssetCounter reaches TotalAssets. GetAsset answers from
 * AssetCache, which only subclasses fill. Otherwise it queues the caller's callbacks per id and
 * starts at most one fetch per id.
 */
using LanneTra.Utils.RestUtil;
using Prime31.MessageKitLite;
using Stories.Framework.Api;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Jalnolin.Common
{
	public abstract class AssetLibrary<T> : MonoBehaviour, IMessageReceiver<Episode>
	{
        public bool IsInitialized { get; private set; }
        public bool AssetsPreloaded { get; private set; }
        public bool AssetsFetched { get; private set; }

        /// <summary>
        /// Makes RefreshAssets ignore repeat calls. The wait coroutine, a failed asset-list request
        /// or ResetLibrary clears it.
        /// </summary>
        private bool isRefreshing;

        /// <summary>
        /// Maps each episode id to its asset ids. An asset's episode is the first entry enumerated
        /// that lists it.
        /// </summary>
        protected Dictionary<int, List<int>> AssetEpisodeMap = new Dictionary<int, List<int>>();
        protected Dictionary<int, Asset> AssetData = new Dictionary<int, Asset>();
        protected Dictionary<int, T> AssetCache = new Dictionary<int, T>();

        /// <summary>
        /// Initialization and preloading both reset this to 0 and increment it, so the two passes
        /// share one count.
        /// </summary>
        protected int AssetCounter;
        /// <summary>
        /// The number of distinct ids across all episodes, recomputed on every AddAssets call.
        /// </summary>
        protected int TotalAssets;
        /// <summary>
        /// Callbacks are combined per id as multicast delegates, so every caller waiting on the
        /// same id is notified by one fetch.
        /// </summary>
        private Dictionary<int, Action<T>> assetFetchedCallback = new Dictionary<int, Action<T>>();
        private Dictionary<int, Action<RestCallError>> assetErrorCallback = new Dictionary<int, Action<RestCallError>>();
        /// <summary>
        /// Ids with a fetch in progress. A second GetAsset call for such an id only adds its
        /// callbacks and starts no new request.
        /// </summary>
        private List<int> beingFetched = new List<int>();

        protected abstract string AssetType { get; }

	    protected abstract void InitializeAsset(int episodeId, int assetId);
        protected abstract void FetchAsset(int episodeId, int assetId, Action<T> onAssetFetched = null, Action<RestCallError> onError = null);
        protected abstract void PreloadAsset(int episodeId, int assetId);
        protected abstract List<Asset> FilterAssets(List<Asset> assets);

        protected abstract T GetDefaultValue(int assetId);

        protected virtual void Awake()
        {
            IsInitialized = false;
            this.AddObserver(Events.EpisodeLoaded);
        }

        protected virtual void OnDestroy()
        {
            this.RemoveObserver(Events.EpisodeLoaded);
        }

		/// <summary>
		/// Returns default(T) for an id that is not positive or has no metadata, the cached value
		/// when one exists, and otherwise the subclass default while the fetch runs. For example,
		/// two calls for id 5 before the response start one fetch, and both callbacks run when it
		/// succeeds.
		/// </summary>
		public T GetAsset(int assetId, Action<T> onAssetFetched = null, Action<RestCallError> onError = null)
		{
			if (!this.assetExists (assetId))
			{
				return default(T);
			}

			if (this.AssetCache.ContainsKey(assetId))
			{
				return this.AssetCache[assetId];
			}

            if (this.assetFetchedCallback.ContainsKey(assetId))
            {
                this.assetFetchedCallback[assetId] += onAssetFetched;
            }
            else {
                this.assetFetchedCallback.Add(assetId, onAssetFetched);
            }

            if (this.assetErrorCallback.ContainsKey(assetId))
            {
                this.assetErrorCallback[assetId] += onError;
            }
            else {
                this.assetErrorCallback.Add(assetId, onError);
            }

            if (!this.beingFetched.Contains(assetId))
            {
                this.FetchAsset(this.GetEpisodeIdForAsset(assetId), assetId, (T asset) =>
                {
                    // The callbacks are read at completion time, so callbacks added by later
                    // GetAsset calls during the fetch are included.
                    if (this.assetFetchedCallback.ContainsKey(assetId) && this.assetFetchedCallback[assetId] != null)
                    {
                        this.assetFetchedCallback[assetId].Invoke(asset);
                    }
                    this.beingFetched.Remove(assetId);
                }, (RestCallError error) =>
                {
                    if (this.assetErrorCallback.ContainsKey(assetId) && this.assetErrorCallback[assetId] != null)
                    {
                        this.assetErrorCallback[assetId].Invoke(error);
                    }
                    this.beingFetched.Remove(assetId);
                });

                this.beingFetched.Add(assetId);
            }

            return this.GetDefaultValue(assetId);
        }

        /// <summary>
        /// Enumerable.First throws InvalidOperationException when no episode lists the id.
        /// </summary>
        protected int GetEpisodeIdForAsset(int assetId)
        {
            return AssetEpisodeMap.First(x => x.Value.Contains(assetId)).Key;
        }

        /// <summary>
        /// Returns -1 only when AssetData is empty. When data exists but no asset has this exact
        /// name, First throws.
        /// </summary>
        public int GetIdFromName(string name)
        {
            if (this.AssetData.Count > 0)
            {
                return this.AssetData.First(x => x.Value.Name.Equals(name)).Key;
            }

            return -1;
        }

        /// <summary>
        /// Clears data and cache and refetches. The coroutine posts AssetsRefreshed once every
        /// asset has initialized again; a failed fetch of the asset list ends it without.
        /// </summary>
        public virtual void RefreshAssets()
        {
            if (this.isRefreshing) { return; }
            this.isRefreshing = true;

            // AssetEpisodeMap is kept, so the fetch below requests the same episodes again.
            this.AssetData.Clear();
            this.IsInitialized = false;
            this.AssetCache.Clear();

            // Relies on IsInitialized being set to false above; otherwise FetchAssetData returns
            // at once.
            this.FetchAssetData();

            StartCoroutine(this.waitForRefresh());
        }

        /// <summary>
        /// Leaves beingFetched, TotalAssets, AssetCounter and AssetsPreloaded unchanged. Clearing
        /// isRefreshing lets a pending waitForRefresh finish without posting AssetsRefreshed.
        /// </summary>
        public virtual void ResetLibrary()
        {
            this.isRefreshing = false;
            this.AssetEpisodeMap.Clear();
            this.AssetData.Clear();
            this.IsInitialized = false;
            this.AssetCache.Clear();
            this.assetFetchedCallback.Clear();
            this.assetErrorCallback.Clear();
        }

        /// <summary>
        /// Resumes when initialization completes or when the refresh is dropped by an error or a
        /// reset. The loading screen is hidden in both cases.
        /// </summary>
        private IEnumerator waitForRefresh()
        {
            yield return new WaitUntil(() => this.IsInitialized || !this.isRefreshing);

            this.PostMessage(Events.HideLoadingScreen);
            if (this.IsInitialized) { this.PostMessage(Events.AssetsRefreshed); }
            this.isRefreshing = false;
        }

        public void AddAssets(int episodeId, List<int> assetIds)
        {
            if (this.AssetEpisodeMap.ContainsKey(episodeId))
            {
                this.AssetEpisodeMap[episodeId].AddRange(assetIds);
            }
            else
            {
                this.AssetEpisodeMap.Add(episodeId, assetIds);
            }
            // Removes duplicates when an episode's list is extended. TotalAssets counts an id
            // shared by two episodes once, as initialization and preloading handle it once.
            this.AssetEpisodeMap[episodeId] = this.AssetEpisodeMap[episodeId].Distinct().ToList();
            // For example, episode 1 with ids 3 and 4 and episode 2 with ids 4 and 5 give
            // TotalAssets 3.
            TotalAssets = AssetEpisodeMap.SelectMany(x => x.Value).Distinct().Count();
        }

        /// <summary>
        /// With no assets it sets AssetsPreloaded at once. Otherwise each PreloadAsset must lead to
        /// one OnAssetPreloaded call for the counter to reach TotalAssets.
        /// </summary>
        public virtual void PreloadAssets()
        {
            AssetsPreloaded = false;
            if (TotalAssets == 0)
            {
                AssetsPreloaded = true;
                return;
            }
            AssetCounter = 0;
            foreach (var item in AssetEpisodeMap)
            {
                foreach (var id in item.Value)
                {
                    // An id shared by two episodes is preloaded once, from the first.
                    if (GetEpisodeIdForAsset(id) == item.Key)
                        PreloadAsset(item.Key, id);
                }
            }
        }

        /// <summary>
        /// Only exact equality sets the flag. With TotalAssets 3, the third call sets it true, and
        /// a fourth call would set it false again.
        /// </summary>
        protected virtual void OnAssetInitialized()
        {
            IsInitialized = ++AssetCounter == TotalAssets;
        }

        protected void OnAssetPreloaded()
        {
            AssetsPreloaded = ++AssetCounter == TotalAssets;
        }

        /// <summary>
        /// Ids already present are skipped with a warning and a dialog. DoInitialization then runs
        /// over every asset in AssetData, not only the newly added ones.
        /// </summary>
        private void addAssetData(List<Asset> data)
        {
            foreach (var asset in data)
            {
                if (!this.assetAlreadyExists(asset.Id))
                {
                    AssetData.Add(asset.Id, asset);
                }
            }
            this.DoInitialization();
        }

        /// <summary>
        /// With no assets, initialization completes immediately.
        /// </summary>
        protected void DoInitialization()
        {
            AssetCounter = 0;
            if (TotalAssets == 0)
            {
                IsInitialized = true;
                return;
            }
            // Iterates a snapshot, so InitializeAsset may change AssetData without invalidating
            // the loop.
            var assetList = AssetData.Values.ToList();
            foreach (var asset in assetList)
            {
                InitializeAsset(GetEpisodeIdForAsset(asset.Id), asset.Id);
            }
        }

        /// <summary>
        /// Returns at once when already initialized. Otherwise it sends one request per episode,
        /// and each successful response re-runs initialization through addAssetData.
        /// </summary>
        protected void FetchAssetData()
        {
            if (this.IsInitialized) { return; }

            this.AssetData.Clear();
            // A book with no episode (a book file) has no assets to wait for.
            if (AssetEpisodeMap.Count == 0) { this.DoInitialization(); }
            foreach (var item in AssetEpisodeMap)
            {
                RestManager.GetAssets(item.Key, AssetType, (List<Asset> assets) =>
                {
                    // The list is cleared first, so the stored ids become exactly the server's
                    // filtered set rather than old ids plus new ones.
                    AssetEpisodeMap[item.Key].Clear();
                    var filtered = FilterAssets(assets);
				    AddAssets(item.Key, filtered.Select(x => x.Id).ToList());
				    addAssetData(filtered);
                }, (RestCallError error) =>
                {
                    // Ends the refresh so waitForRefresh stops waiting.
                    this.isRefreshing = false;
                    this.ShowErrorDialog(error.Response != null ? error.Response.Message : "error_request_failed".T(error.Code, error.Error));
                });
            }
        }

		private bool assetExists(int assetId)
		{
			if (assetId <= 0) 
			{
				return false;
			}

			if (!AssetData.ContainsKey(assetId)) 
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// Ids that are not positive count as absent and are therefore added to AssetData.
        /// </summary>
        private bool assetAlreadyExists(int assetId)
        {
            if (assetId <= 0)
            {
                return false;
            }

            if (AssetData.ContainsKey(assetId))
            {
                Debug.LogWarningFormat("Data for asset '{0}' was already found in library", assetId);
                this.ShowErrorDialog("error_asset_already_found".T(assetId));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only while neither initialization nor preloading has completed, and keeps only the
        /// payload assets that pass the subclass filter.
        /// </summary>
        public void onMessageReceived(int messageType, Episode payload)
        {
            if (messageType == (int)Events.EpisodeLoaded && !IsInitialized && !AssetsPreloaded)
            {
                var filtered = FilterAssets(payload.Assets);
                AddAssets(payload.Id, filtered.Select(x => x.Id).ToList());
                addAssetData(filtered);
            }
        }
    }
}
