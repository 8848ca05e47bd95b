/*
 * At Awake, posts its episode description and transform so the environment manager parents it
 * under that environment.
 */
using UnityEngine;

using Prime31.MessageKitLite;

namespace Jalnolin.Player.Environment
{
    public class EnvironmentSceneRoot : MonoBehaviour
    {
        [SerializeField]
        private string episodeDescription;

        private void Awake()
        {
            this.Post(Events.EnvironmentSceneLoaded, episodeDescription, transform);
        }
    }
}
