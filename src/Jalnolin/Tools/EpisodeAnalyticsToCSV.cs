/*
 * Builds a CSV of book analytics for every episode of every project, started from the component's
 * inspector context menu. Requests go through RestManager with callbacks, and each callback starts
 * the next request. GetProjects leads to OnGetProjects; GetNextProject fetches one project;
 * OnGetProject loads its episode list; and GetNextEpisode with DeserialiseEpisode walks the
 * episodes before returning to GetNextProject. The counters and lists hold the shared state of
 * this walk, and SaveCSV runs once, after the last project.
 */
using System.Collections.Generic;
using System.Text;
using Jalnolin.Common;
using Jalnolin.Framework;
using Stories.Framework.Api;
using UnityEngine;
namespace Jalnolin.Tools
{
    public class EpisodeAnalyticsToCSV : MonoBehaviour
    {
        private StringBuilder m_CSVStringBuilder = new StringBuilder();
        private List<string> m_BookData = new List<string>();
        private List<Stories.Framework.Api.Project> m_ProjectsList = new List<Stories.Framework.Api.Project>();
        private List<Stories.Framework.Api.Episode> m_EpisodesList = new List<Stories.Framework.Api.Episode>();

        /// <summary>
        /// Both cursors start at -1 because the GetNext methods increment before indexing, so the
        /// first call reads index 0.
        /// </summary>
        private int m_ProjectsCounter = -1;
        private int m_EpisodesCounter = -1;
        private int m_DataEntriesCounter = 0;
        /// <summary>
        /// This counter is not reset between runs, so each run in a session writes the next
        /// numbered file: EpisodeAnalytics_0.csv, then EpisodeAnalytics_1.csv.
        /// </summary>
        private int m_CSVCounter = 0;

        [ContextMenu("Create CSV")]
        private void GetProjects()
        {
            // Clears the output and episode state; the project cursor is reset in OnGetProjects
            // when the list arrives.
            m_BookData.Clear();
            m_CSVStringBuilder.Length = 0;
            m_EpisodesCounter = -1;
            m_DataEntriesCounter = 0;
            m_EpisodesList.Clear();

            Common.RestManager.GetProjects(OnGetProjects, ShowError);
        }

        private void OnGetProjects(List<Stories.Framework.Api.Project> projects)
        {
            Debug.LogFormat("Got {0} projects", projects.Count);
            m_ProjectsCounter = -1;
            m_ProjectsList = projects;
            Debug.Log(m_ProjectsList.Count);
            GetNextProject();
        }

        private void GetNextProject()
        {
            m_ProjectsCounter++;
            if (m_ProjectsCounter >= m_ProjectsList.Count)
            {
                Debug.Log("-----Projects Completed");
                SaveCSV();
            }
            else
            {
                Stories.Framework.Api.Project currentProject = m_ProjectsList[m_ProjectsCounter];
                // A null project here, a null episode in GetNextEpisode, or a failed request
                // (ShowError only logs it) requests nothing further, so the walk stops there and
                // no CSV is written.
                if (currentProject == null)
                {
                    Debug.Log("Project is null");
                }
                else
                {
                    Common.RestManager.GetProject(currentProject.Id, OnGetProject, ShowError);
                }
            }
        }

        private void OnGetProject(Stories.Framework.Api.Project project)
        {
            Debug.LogFormat("Got {0} episodes", project.Episodes.Count);
            m_EpisodesCounter = -1;
            m_EpisodesList = project.Episodes;
            GetNextEpisode();
        }

        private void GetNextEpisode()
        {
            m_EpisodesCounter++;
            if (m_EpisodesCounter >= m_EpisodesList.Count)
            {
                Debug.Log("-- Project Completed");
                GetNextProject();
                return;
            }

            Stories.Framework.Api.Episode episode = m_EpisodesList[m_EpisodesCounter];
            if (episode == null)
            {
                Debug.Log("Episode is null");
            }
            else
            {
                Common.RestManager.GetEpisode(episode.Id, DeserialiseEpisode, ShowError);
            }
        }

        private void DeserialiseEpisode(Episode episode)
        {
            Debug.LogFormat("+ Analyse episode {0}", episode.Id);

            Debug.LogFormat("Waiting for libraries to initialise...");

            Book newBook = BookSerializer.Deserialize(episode.Book);

            // Only a book that parsed, is valid and has no errors is post-processed and analysed;
            // the next episode is requested either way.
            if (newBook != null && newBook.IsValid && newBook.HasErrors == false)
            {
                var authoringBookDataManipulator = new Jalnolin.Framework.AuthoringBookDataManipulator();
                authoringBookDataManipulator.OnAfterDeserialization(ref newBook);

                AnalyseBook(newBook, episode.Id);
            }
            else
            {
                Debug.LogFormat("Episode {0} has invalid book data", episode.Id);
            }
            GetNextEpisode();
        }

        private void AnalyseBook(Book bookData, int episodeId)
        {
            BookAnalyticsResponse bookAnalyticsResponse = BookAnalytics.Analyse(bookData);
            // The analysis sees only the book, so the episode id is attached afterwards for the
            // CSV line.
            bookAnalyticsResponse.episodeId = episodeId;
            m_DataEntriesCounter++;
            m_CSVStringBuilder.AppendLine(bookAnalyticsResponse.ToString());
        }

        private void SaveCSV()
        {
            // The CSV Analytics folder under Application.dataPath must already exist, because
            // File.WriteAllText throws DirectoryNotFoundException otherwise.
            string csvFilePath = System.IO.Path.Combine(Application.dataPath, string.Format("CSV Analytics/EpisodeAnalytics_{0}.csv", m_CSVCounter));
            System.IO.File.WriteAllText(csvFilePath, m_CSVStringBuilder.ToString());
            Debug.LogFormat("Analytics saved: {0}", csvFilePath);
            m_CSVCounter++;
        }

        private void ShowError(LanneTra.Utils.RestUtil.RestCallError error)
        {
            Debug.LogFormat("{0}", error.Error);
        }

        private void resetLibraries()
        {
            ImageLibrary.Instance.ResetLibrary();
            GifLibrary.Instance.ResetLibrary();
            VideoLibrary.Instance.ResetLibrary();
            AudioLibrary.Instance.ResetLibrary();
        }
    }
    
}
