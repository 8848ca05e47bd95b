using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Jalnolin.Common;
using LanneTra.Utils.RestUtil;
using Prime31.MessageKitLite;
using Stories.Framework.Api;
using UnityEngine;
using Xunit;

namespace Jalnolin.Tests
{
    /// <summary>
    /// The REST client and the asset libraries against the stand-in server, on a copy of its
    /// sample data (user anna / moonfox).
    /// </summary>
    public class RestTests : ServerFixture
    {
        private readonly StringWriter requests = new StringWriter();

        public RestTests()
        {
            server.Log = TextWriter.Synchronized(requests);
        }

        /// <summary>
        /// Starts the program and lets the boot scene's 2 s pass: its change to login re-posts the episode
        /// StateManager holds, so the person acts after it, as in the program.
        /// </summary>
        private void Start(ApplicationMode mode = ApplicationMode.Authoring)
        {
            TestHost.Start(url, mode);
            EngineHost.RunFor(2.5f);
        }

        private static void SignIn()
        {
            Call<string>((ok, fail) => RestManager.GetAccessToken("anna", "moonfox", () => ok("signed in"), fail));
        }

        [Fact]
        public void AnExpiredTokenIsRefreshedOnce()
        {
            Start();
            SignIn();
            Assert.False(string.IsNullOrEmpty(LoginCredentials.AccessToken));
            RestManager.AccessToken = "expired";
            Assert.Single(Call<List<Project>>(RestManager.GetProjects));
            // A texture fetched without the token (from outside the API) is refused, not retried with it.
            RestCallError refused = null;
            RestManager.GetTextureRaw(url + "api/v2/episode/1/asset/1", x => { }, x => refused = x, false);
            Wait(() => refused != null);
            Assert.Equal(401, refused.Code);
            // The asset call sends the token.
            File.WriteAllText(Path.Combine(data, "files", "moon.png"), "{\"Id\": 1, \"Name\": \"moon\"}");
            Assert.Equal("moon", Call<Asset>((ok, fail) => RestManager.GetObjAsset(1, ok, fail)).Name);
            Assert.Equal(new[] { "POST /oauth/v2/token -> 200", "GET /api/v2/projects -> 401",
                "POST /oauth/v2/token -> 200", "GET /api/v2/projects -> 200",
                "GET /api/v2/episode/1/asset/1 -> 401", "GET /api/v2/episode/1/asset/1 -> 200" },
                requests.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim().Replace("//", "/")));
        }

        [Fact]
        public void AnEpisodesAssetsFillTheLibraries()
        {
            // One episode holding an image, a GIF, a sound and a video.
            File.WriteAllText(Path.Combine(data, "episodes.json"), "[{\"Id\": 1, \"Title\": \"Cover\", \"State\": \"cover\", \"Assets\": [1, 2, 3, 4]}]");
            Start();
            SignIn();
            Episode episode = Call<Episode>((ok, fail) => RestManager.GetEpisode(1, ok, fail));
            Assert.False(TestHost.Open("Persistent/LoadingScreen"));
            MessageKitLite<Episode>.Post((int)Events.EpisodeLoaded, episode);
            Wait(() => ImageLibrary.Instance.IsInitialized && GifLibrary.Instance.IsInitialized &&
                AudioLibrary.Instance.IsInitialized && VideoLibrary.Instance.IsInitialized);
            // The libraries' progress ("loading_thumbs", "1", "1") reaches the loading screen.
            Assert.True(TestHost.Open("Persistent/LoadingScreen"));

            Assert.Equal("moon", ImageLibrary.Instance.Thumbnails[1].name);
            Assert.Equal(4, ImageLibrary.Instance.Thumbnails[1].texture.width);
            Assert.Equal("fox", GifLibrary.Instance.GetAssetName(2));
            Assert.Equal("wind", AudioLibrary.Instance.Sounds[3].Name);
            Assert.Equal(new[] { 4 }, VideoLibrary.Instance.Thumbnails.Keys);
            Assert.Equal("clip", VideoLibrary.Instance.GetName(4));

            Sprite image = Call<Sprite>((ok, fail) => ImageLibrary.Instance.GetAsset(1, ok, fail));
            Assert.Equal(new[] { 8, 6 }, new[] { image.texture.width, image.texture.height });
            GifData gif = Call<GifData>((ok, fail) => GifLibrary.Instance.GetAsset(2, ok, fail));
            Assert.Equal(new[] { 2, 8, 8 }, new[] { gif.Textures.Count, gif.Width, gif.Height });
            AudioClip sound = Call<AudioClip>((ok, fail) => AudioLibrary.Instance.GetAsset(3, ok, fail));
            Assert.Equal(0.324f, sound.length, 3);
            // A reset while fetches are out (sign-in again): once the episode is in again, the assets load.
            void Reset(float seconds)
            {
                ImageLibrary.Instance.ResetLibrary();
                GifLibrary.Instance.ResetLibrary();
                AudioLibrary.Instance.ResetLibrary();
                // The fetches out end while the libraries are empty.
                EngineHost.RunUntil(() => false, seconds);
                MessageKitLite<Episode>.Post((int)Events.EpisodeLoaded, episode);
                Wait(() => ImageLibrary.Instance.IsInitialized && GifLibrary.Instance.IsInitialized && AudioLibrary.Instance.IsInitialized);
            }
            Reset(0);
            ImageLibrary.Instance.GetAsset(1);
            GifLibrary.Instance.GetAsset(2);
            AudioLibrary.Instance.GetAsset(3);
            Reset(1);
            // The image replaces its 4-pixel thumbnail once fetched.
            Wait(() => ImageLibrary.Instance.GetAsset(1).texture.width == 8 && AudioLibrary.Instance.GetAsset(3) != null);
            Assert.Equal(2, Call<GifData>((ok, fail) => GifLibrary.Instance.GetAsset(2, ok, fail)).Textures.Count);

            // The players stream the video from its path without a token.
            string path = VideoLibrary.Instance.GetPath(4) + "/stream";
            Assert.Equal(url + "api/v2/episode/1/asset/4/stream", path);
            Assert.Equal(HttpStatusCode.OK, new HttpClient().Send(new HttpRequestMessage(HttpMethod.Get, path)).StatusCode);
        }

        [Fact]
        public void PreloadingCountsEachAssetOnceSoItEnds()
        {
            Start(ApplicationMode.Player);
            SignIn();
            // As BookMerger does with the merged episodes' asset ids.
            ImageLibrary.Instance.AddAssets(1, new List<int> { 1 });
            AudioLibrary.Instance.AddAssets(1, new List<int> { 3 });
            GifLibrary.Instance.AddAssets(2, new List<int> { 2 });
            VideoLibrary.Instance.AddAssets(2, new List<int> { 4 });
            // The picture and the sound are in the second episode too.
            ImageLibrary.Instance.AddAssets(2, new List<int> { 1 });
            AudioLibrary.Instance.AddAssets(2, new List<int> { 3 });
            // The sound's download breaks off: it is shown, and counted all the same.
            server.Unanswered = "GET /api/v2/episode/1/asset/3";
            ImageLibrary.Instance.PreloadAssets();
            AudioLibrary.Instance.PreloadAssets();
            GifLibrary.Instance.PreloadAssets();
            VideoLibrary.Instance.PreloadAssets();

            Wait(() => AudioLibrary.Instance.AssetsPreloaded && ImageLibrary.Instance.AssetsPreloaded &&
                VideoLibrary.Instance.AssetsPreloaded && GifLibrary.Instance.AssetsPreloaded);
            EngineHost.RunFrames(10);
            Assert.True(GifLibrary.Instance.AssetsPreloaded);
            Assert.True(TestHost.Open("Persistent/ErrorDialog"));
            Assert.Equal(6, ImageLibrary.Instance.GetAsset(1).texture.height);
        }
    }
}
