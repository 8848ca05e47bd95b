/*
 * Shows one 3D environment and its lighting at a time, chosen by an episode description matched
 * without regard to case. Awake registers for three messages, builds a dictionary keyed by
 * upper-cased descriptions and additively loads four environment scenes. As each scene's root
 * posts EnvironmentSceneLoaded, it is parented under its mapping's environment object.
 * EpisodeLoaded and Change3DRoom both lead to changeEnvironment, which hides the previous
 * environment object, shows the new one and writes its lighting into RenderSettings. OnDestroy
 * removes the same three observers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using Prime31.MessageKitLite;

using Stories.Framework.Api;

namespace Jalnolin.Player.Environment
{
    public class EnvironmentManager : MonoBehaviour, IMessageReceiver<Episode>, IMessageReceiver<string>, IMessageReceiver<string, Transform>
    {
        /// <summary>
        /// Setup for one episode: Description is the lookup key, EnvironmentObject is the parent
        /// that gets toggled and receives the loaded scene root, and LightingSettings is applied on
        /// each switch.
        /// </summary>
        [Serializable]
        public class EpisodeEnvironmentMapping
        {
            public string Description;
            public GameObject EnvironmentObject;
            public EnvironmentLightingSettings LightingSettings;
            public GameObject PreviewImageObject;
        }

        [SerializeField] EpisodeEnvironmentMapping[] episodeEnvironmentMapping;
        [SerializeField] string _testInitEpisode;

        /// <summary>
        /// Kept upper-cased, and set even when the description has no mapping.
        /// </summary>
        private string currentEpisode;

        private GameObject currentSceneRootObject;
        private GameObject currentPreviewImageObject;

        Dictionary<string, EpisodeEnvironmentMapping> episodeEnvironmentDictionary;

        private void Awake()
        {
            this.AddObserver<Episode>(new[] { Events.EpisodeLoaded });
            this.AddObserver<string>(new[] { Events.Change3DRoom });
            this.AddObserver<string, Transform>(new[] { Events.EnvironmentSceneLoaded });

            episodeEnvironmentDictionary = new Dictionary<string, EpisodeEnvironmentMapping>();
            foreach (var mapping in this.episodeEnvironmentMapping)
            {
                // Keys are upper-cased so that lookups ignore case. Two descriptions that are
                // equal apart from case make Add throw at Awake.
                episodeEnvironmentDictionary.Add(mapping.Description.ToUpper(), mapping);
            }

            // preload the backgrounds
            SceneManager.LoadSceneAsync("forest-env", LoadSceneMode.Additive);
            SceneManager.LoadSceneAsync("sea-env", LoadSceneMode.Additive);
            SceneManager.LoadSceneAsync("castle-env", LoadSceneMode.Additive);
            SceneManager.LoadSceneAsync("cave-env", LoadSceneMode.Additive);
        }

        private void OnDestroy()
        {
            this.RemoveObserver<Episode>(new[] { Events.EpisodeLoaded });
            this.RemoveObserver<string>(new[] { Events.Change3DRoom });
            this.RemoveObserver<string, Transform>(new[] { Events.EnvironmentSceneLoaded });
        }

        private void changeEnvironment(string episodeDescription)
        {
            Debug.LogFormat("Change Environment to {0}", episodeDescription);

            // Repeat requests in any casing return here. Because currentEpisode is set before the
            // mapping check, an unknown description still becomes current while the previous
            // environment stays shown, and a repeat of it then returns at once.
            if (string.Equals(currentEpisode, episodeDescription, StringComparison.OrdinalIgnoreCase)) { return; }
            currentEpisode = episodeDescription.ToUpper();

            if (!episodeEnvironmentDictionary.ContainsKey(currentEpisode)) { return; }
            // Hiding the old root before showing the new one keeps a single environment active.
            if (currentSceneRootObject != null) { currentSceneRootObject.SetActive(false); }

            currentSceneRootObject = episodeEnvironmentDictionary[currentEpisode].EnvironmentObject;
            currentSceneRootObject.SetActive(true);

            applyLightingSettings(episodeEnvironmentDictionary[currentEpisode].LightingSettings);
        }

        private void applyLightingSettings(EnvironmentLightingSettings settings)
        {
            RenderSettings.ambientSkyColor = settings.AmbientColor;
            RenderSettings.skybox = settings.SkyboxMaterial;

            RenderSettings.fog = settings.Fog;
            // With fog off, the earlier fog colour and density stay in RenderSettings untouched.
            if (RenderSettings.fog)
            {
                RenderSettings.fogColor = settings.FogColor;
                RenderSettings.fogDensity = settings.FogDensity;
            }
        }

        private void setEnvironmentRootObject(string description, Transform sceneRoot)
        {
            // A scene whose description has no mapping keeps its root where it was loaded.
            // Otherwise the root moves under the mapping's environment object, so toggling that
            // object shows or hides the whole scene.
            if (!episodeEnvironmentDictionary.ContainsKey(description.ToUpper())) { return; }
            sceneRoot.SetParent(episodeEnvironmentDictionary[description.ToUpper()].EnvironmentObject.transform);
        }

        private void setPreviewEnvironmentImageObject(string description)
        {
            if (!episodeEnvironmentDictionary.ContainsKey(description.ToUpper())) { return; }
            if (currentPreviewImageObject != null) { currentPreviewImageObject.SetActive(false); }

            currentPreviewImageObject = episodeEnvironmentDictionary[description.ToUpper()].PreviewImageObject;
            currentPreviewImageObject.SetActive(true);
        }

        #region IMessageReceiver

        public void onMessageReceived(int messageType, string payload1, Transform payload2)
        {
            if (messageType == (int)Events.EnvironmentSceneLoaded)
            {
                setEnvironmentRootObject(payload1, payload2);
            }
        }

        public void onMessageReceived(int messageType, Episode payload)
        {
            // Episodes without a State are ignored.
            if (messageType == (int)Events.EpisodeLoaded && payload.State != null)
            {
                changeEnvironment(payload.State.Description);
            }
        }

        public void onMessageReceived(int messageType, string payload)
        {
            if (messageType == (int)Events.Change3DRoom)
            {
                changeEnvironment(payload);
            }
        }

        #endregion IMessageReceiver
    }
}
