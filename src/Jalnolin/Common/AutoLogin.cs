/*
 * Drives start-up login and book loading. Awake collects tokens and a project id from the page
 * URI, and when stored credentials exist it takes their username, password and project id instead.
 * Start then jumps to the create scene, logs in with those credentials, opens the login screen, or
 * reuses the URI tokens to merge the project's episodes directly. A successful login leads to
 * getProjects, which resets the media libraries and either shows the project chooser or merges the
 * known project. In authoring mode, choosing a project leads to an episode, whose book string
 * parseBook deserializes before posting BookLoaded and switching to the book-auth scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanneTra.Utils.RestUtil;
using Prime31.MessageKitLite;
using Jalnolin.Framework;
using Jalnolin.Authoring;
using Jalnolin.Authoring.Ui;
using Jalnolin.Common.Ui;
using Stories.Framework.Api;
using UnityEngine;
using Image = UnityEngine.UI.Image;

namespace Jalnolin.Common
{
    public class AutoLogin : MonoBehaviour
    {
        [SerializeField]
        private bool createNew;

        [Header("Credentials")]
        [SerializeField]
        private AutomatedLogin credentials;

        [Header("Misc")]
        [SerializeField]
        private LoginScreen loginScreen;

        [SerializeField]
        private ProjectChooser projectChooser;
        [SerializeField]
        private EpisodeChooser episodeChooser;
        [SerializeField]
        private StatusChooser statusChooser;
        [SerializeField]
        private GameObject m_LanguageChooser;
      
        [SerializeField]
        private GameObject m_Managers;
        [SerializeField]
        private GameObject m_DialogCanvas;
        [SerializeField]
        private UnityEngine.UI.Button quitButton;

        private string accessToken;
        private string refreshToken;
        private string projectId;
        private string episodeId;
        private string username;
        private string password;
   
        private void Awake() {
            accessToken = WebglPlugin.GetParameterFromUri(WebglPlugin.URI_ACCESS_TOKEN_PARAM_NAME);
            refreshToken = WebglPlugin.GetParameterFromUri(WebglPlugin.URI_REFRESH_TOKEN_PARAM_NAME);
            projectId = WebglPlugin.GetParameterFromUri(WebglPlugin.URI_PROJECT_ID_PARAM_NAME);
            // Stored credentials take priority: they prefill the login screen and, unless
            // ProjectID is -1, replace the project id read from the URI.
            if (!String.IsNullOrEmpty(LoginCredentials.Username) && !String.IsNullOrEmpty(LoginCredentials.Password)) {
                Debug.LogFormat("{0}", credentials.Username);
                username = LoginCredentials.Username;
                password = LoginCredentials.Password;
                Debug.LogFormat("ProjectId is {0}", LoginCredentials.ProjectID);
                if (LoginCredentials.ProjectID != -1) {
                    projectId = LoginCredentials.ProjectID.ToString();
                }
                loginScreen.setUsernamePassword(username,password);
            }
       
            quitButton.onClick.AddListener(quitClicked);
        }

        private void Start() {
            // Replaces the inspector value with the persistent object's GameObject, so the
            // serialized reference is not the one that stays in use.
            m_DialogCanvas = Persistent.instance.gameObject;
            if (createNew) {
                this.Post(Events.ChangeScene, "auth-create");
            } else {
                // Subscribed here so that pressing OK on the login screen runs the same login
                // path; any null argument falls back to the stored fields.
                loginScreen.OnOkClicked += getAccessToken;
                // Order of preference: first the stored username and password, then the login
                // screen when any of the three URI values is missing, and last the URI tokens as
                // they are, with no login request.
                if (!String.IsNullOrEmpty(username) && !String.IsNullOrEmpty(password)) {
                    getAccessToken();
                } else if (String.IsNullOrEmpty(accessToken) || String.IsNullOrEmpty(refreshToken) || String.IsNullOrEmpty(projectId)) {           
                    loginScreen.IsOpen = true;
                } else {
                    // With the URI tokens used directly, the libraries are reset and the project's
                    // episodes are merged without fetching the project list.
                    RestManager.AccessToken = accessToken;
                    RestManager.RefreshToken = refreshToken;     
                    resetLibraries();
                    BookMerger.Instance.MergeEpisodes(int.Parse(projectId));
                } 
            }
        }
        
   
        private void quitClicked() {
            // Application.Quit runs only after the user confirms the localized prompt.
            this.ShowYesNoDialog("quit_application_prompt".T(), () => {
                Application.Quit();
            });
        }

        private void getAccessToken(string username=null, string password=null) {
            if (username == null) {
                username = this.username;
            }

            if (password == null) {
                password = this.password;
            }

            // Credentials are written before the request, so they are kept even when it fails. A
            // failure shows the error and reopens the login screen when the error is dismissed.
            LoginCredentials.Username = username;
            LoginCredentials.Password = password;
            RestManager.GetAccessToken(username, password, getProjects, error => {
                showError(error, () => { loginScreen.IsOpen = true; });    
            });
        }

        private void showStatusChooser(List<StatusResponse> statuses) {
            statusChooser.Open(statuses, 
                status => {
                StartCoroutine(parseBook(status.Status));
            });
        }

        private void getProjects() {
            // Libraries are cleared before any project data is loaded. Without a known project id,
            // the user picks a project from the fetched list; otherwise that project is merged
            // directly.
            resetLibraries();
            if (string.IsNullOrEmpty(projectId)) {
                RestManager.GetProjects(showProjectChooser,
                    error => {
                        showError(error);
                    });
            } else {
                getEpisodes(int.Parse(projectId));
            }
        }
        
        private void showProjectChooser(List<Project> projects) {
            Debug.LogFormat("Got {0} projects", projects.Count);
            // Picking a project records its id and posts ProjectLoaded. Authoring mode then asks
            // for an episode, and any other mode merges all of the project's episodes.
            projectChooser.Open(projects, project => {
                LoginCredentials.ProjectID = project.Id;
                this.Post(Events.ProjectLoaded, project.Id);
                if (Config.ApplicationMode == ApplicationMode.Authoring) {
                    showEpisodeChooser(project.Episodes);
                    return;
                }
                BookMerger.Instance.MergeEpisodes(project.Id);
            },true, () => {
                this.ShowYesNoDialog("logout_application_prompt".T(), () => 
                    { loginScreen.IsOpen = true; }, () => { showProjectChooser(projects); });
            });
        }

        /// <summary>
        /// Fetches no episode list: it records the id, posts ProjectLoaded and hands the project to
        /// BookMerger.
        /// </summary>
        private void getEpisodes(int projectId) {
            LoginCredentials.ProjectID = projectId;
            this.Post(Events.ProjectLoaded, projectId);
            LoginCredentials.ProjectID = projectId;
            BookMerger.Instance.MergeEpisodes(projectId);
        }

        private void showEpisodeChooser(List<Episode> episodes) {
            Debug.LogFormat("Got {0} episodes", episodes.Count);
            // With automatic loading on, the first episode loads without showing the chooser; an
            // empty list still opens the chooser.
            if (Config.AutomaticalyLoadFirstEpisode && episodes.Count > 0) {
                getEpisodeData(episodes[0].Id);
            } else {
                // Cancelling clears projectId, so getProjects shows the project chooser again
                // instead of reusing the same project.
                episodeChooser.Open(episodes, episode => {
                    getEpisodeData(episode.Id);
                }, () => { projectId = null; getProjects(); });
            }
        }
        
        private void getEpisodeData(int? episodeId= null) {
            // The language chooser is hidden as soon as an episode load starts, before the request
            // returns.
            m_LanguageChooser.SetActive(false);
            if (!episodeId.HasValue) {
                episodeId = int.Parse(this.episodeId);
            }

            RestManager.GetEpisode(episodeId.Value, episodeData => {
                // EpisodeLoaded is posted twice, once with the episode data and once with its id,
                // so listeners of either payload type receive it.
                this.Post(Events.EpisodeLoaded, episodeData);
                this.Post(Events.EpisodeLoaded, episodeId.Value);
                StartCoroutine(parseBook(episodeData.Book));
            }, error => {
                showError(error);  
            });
        }

        private IEnumerator parseBook(string status) {
            Debug.LogFormat("{0}", status);
            // Deserializing waits until the audio, image, video and gif libraries all report
            // initialized; WaitUntil checks this once per frame.
            yield return new WaitUntil(() => { 
                return AudioLibrary.Instance.IsInitialized && ImageLibrary.Instance.IsInitialized &&
                       VideoLibrary.Instance.IsInitialized && GifLibrary.Instance.IsInitialized;  
            });
            this.PostMessage(Events.HideLoadingScreen);
            var bookData = BookSerializer.Deserialize(status);
            // A book counts as invalid when deserialization yields null, IsValid is false or
            // HasErrors is true. The user then sees a localized error and no scene change happens.
            if (bookData == null || !bookData.IsValid || bookData.HasErrors) {
                showError("loaded_book_invalid".T());
            } else {
                // The book is adjusted by the authoring manipulator before BookLoaded is posted
                // and the scene switches.
                new AuthoringBookDataManipulator().OnAfterDeserialization(ref bookData);
                this.Post(Events.BookLoaded, bookData);
                this.Post(Events.ChangeScene, "book-auth");
            }
        }
      
        private void showError(RestCallError error, Action onDismissal=null) {
            // Without a server response, the message is built from the error code and error text;
            // otherwise the server's own message is shown.
            if (error.Response == null) {
                showError(string.Format("error_request_failed".T(error.Code, error.Error)), onDismissal);
            } else {
                showError(error.Response.Message, onDismissal);
            }  
        }

        private void showError(string error, Action onDismissal=null) {
            this.ShowErrorDialog(error, onDismissal);
        }

        /// <summary>
        /// Empties all four media libraries. It is called before a login's project fetch and before
        /// a direct merge from URI tokens.
        /// </summary>
        private void resetLibraries() {
            ImageLibrary.Instance.ResetLibrary();
            GifLibrary.Instance.ResetLibrary();
            VideoLibrary.Instance.ResetLibrary();
            AudioLibrary.Instance.ResetLibrary();
        }

      
    }
}
