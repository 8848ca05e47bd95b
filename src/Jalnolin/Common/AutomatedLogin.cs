/*
 * Holds a username, password, project id and episode id in a ScriptableObject.
 */
using UnityEngine;

namespace Jalnolin.Common
{
    public class AutomatedLogin : ScriptableObject
    {
        public string Username;
        public string Password;
        public string ProjectID;
        public string EpisodeID;
    }
}
