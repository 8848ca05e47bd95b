/*
 * Keeps one persistent object alive across scene loads, caching the latest book, episode and
 * workspace zoom from messages and replaying them after each scene change. Awake subscribes to
 * every handled event and OnDestroy removes the same set. Start loads the login scene after two
 * seconds. Each ChangeScene message starts changeScene, which awaits the load, runs an optional
 * callback, re-posts the cached data for the new scene's components, then posts ChangeSceneEnded.
 * AddScene loads a scene additively, and DestroyAllManagers destroys this object.
 */
using System.Collections;
using Prime31.MessageKitLite;
using Jalnolin.Framework;
using Stories.Framework.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Jalnolin.Common
{
    [DisallowMultipleComponent]
    public class StateManager : MonoBehaviour, IMessageReceiver<Book>, IMessageReceiver<string>, IMessageReceiver<int>,
        IMessageReceiver<string, System.Action<Book>>, IMessageReceiver<float>, IMessageReceiver<Episode>
    {
        private Book bookData;
        private Episode episodeData;
        private string currentSceneName;
        /// <summary>
        /// The value -1 marks that no zoom has been received yet, so a posted zoom of exactly -1 is
        /// never replayed.
        /// </summary>
        private float authoringZoomLevel = -1f;

        public void Awake()
        {
            // Without this, the manager and its cached data would be destroyed by the first
            // non-additive scene load it starts.
            DontDestroyOnLoad(gameObject);

            this.AddObserver<Book>(Events.BookLoaded);
            this.AddObserver<string>(Events.ChangeScene);
            // ChangeScene is subscribed twice, and the handler that runs depends on whether the
            // message carries only a scene name or a name plus a callback.
            this.AddObserver<string, System.Action<Book>>(Events.ChangeScene);
            this.AddObserver<float>(Events.WorkspaceZoomed);
            this.AddObserver<Episode>(Events.EpisodeLoaded);
            this.AddObserver<string>(Events.AddScene);
            this.AddObserver<int>(Events.DestroyAllManagers);
        }

        public void OnDestroy()
        {
            this.RemoveObserver<Book>(Events.BookLoaded);
            this.RemoveObserver<string>(Events.ChangeScene);
            this.RemoveObserver<string, System.Action<Book>>(Events.ChangeScene);
            this.RemoveObserver<float>(Events.WorkspaceZoomed);
            this.RemoveObserver<Episode>(Events.EpisodeLoaded);
            this.RemoveObserver<string>(Events.AddScene);
            this.RemoveObserver<int>(Events.DestroyAllManagers);
        }

        private IEnumerator Start()
        {
            Debug.Log("Start StateManager");

            yield return new WaitForSeconds(2f);
            StartCoroutine(changeScene("login"));
        }

        private IEnumerator changeScene(string sceneName, System.Action<Book> callback = null)
        {
            // Everything below waits for the new scene to finish loading, so its objects have run
            // Awake and subscribed before the cached data is re-posted.
            yield return SceneManager.LoadSceneAsync(sceneName);
            currentSceneName = sceneName;

            if (callback != null)
            {
                // The callback gets the cached book, which is null if no BookLoaded message has
                // arrived yet.
                callback(bookData);
            }

            if (bookData != null)
            {
                // Re-posting BookLoaded also reaches this object's own handler, which just stores
                // the same reference again.
                this.Post(Events.BookLoaded, bookData);
            }

            if (episodeData != null)
            {
                this.Post(Events.EpisodeLoaded, episodeData);
            }

            if (authoringZoomLevel != -1f)
            {
                this.Post(Events.WorkspaceZoomed, authoringZoomLevel);
            }
            this.Post(Events.ChangeSceneEnded, sceneName);
        }

        private void addScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }

        [ContextMenu("Dump Book Data")]
        private void dumpBookData()
        {
            IBookDataManipulator bookDataManipulator = new Jalnolin.Framework.AuthoringBookDataManipulator();
            // The manipulator puts the book into its serializable form for the log and then
            // converts it back, so the in-memory book stays in its working form.
            bookDataManipulator.OnBeforeSerialization(ref bookData);
            Debug.Log(BookSerializer.Serialize(bookData));
            bookDataManipulator.OnAfterDeserialization(ref bookData);
        }

        public void onMessageReceived(int messageType, string payload)
        {
            if (messageType == (int)Events.ChangeScene)
            {
                StartCoroutine(changeScene(payload));
            }
            else if (messageType == (int)Events.AddScene)
            {
                addScene(payload);
            }
        }

        public void onMessageReceived(int messageType, Book payload)
        {
            if (messageType == (int)Events.BookLoaded)
            {
                bookData = payload;
            }
        }

        public void onMessageReceived(int messageType, string payload1, System.Action<Book> payload2)
        {
            if (messageType == (int)Events.ChangeScene)
            {
                StartCoroutine(changeScene(payload1, payload2));
            }
        }
        public void onMessageReceived(int messageType, float payload)
        {
            if (messageType == (int)Events.WorkspaceZoomed)
            {
                authoringZoomLevel = payload;
            }
        }

        public void onMessageReceived(int messageType, Episode payload)
        {
            if (messageType == (int)Events.EpisodeLoaded)
            {
                episodeData = payload;
            }
        }

        public void onMessageReceived(int messageType)
        {
        }

        public void onMessageReceived(int messageType, int payload)
        {
            if (messageType == (int) Events.DestroyAllManagers)
            {
                Debug.Log("DestroyAllManagers");
                // Destroying the object runs OnDestroy, which removes every observer added in
                // Awake.
                Destroy(gameObject);
            }
        }
    }
}
