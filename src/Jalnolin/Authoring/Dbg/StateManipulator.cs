/*
 * Debug tool that uploads a book state string for one episode through RestManager.SaveBook. It is
 * run from the component's context menu and reports success or the server message in the log.
 */
using LanneTra.Utils.RestUtil;
using UnityEngine;
using IOFile = System.IO.File; 

namespace Jalnolin.Authoring.Dbg {
    public class StateManipulator : MonoBehaviour {
        [SerializeField]
        private string episodeId;
        
  
        [TextArea(5 , 50)]
        public string state;
      
        
        [ContextMenu("OverwriteState")]
        private void saveState() {
            if (string.IsNullOrEmpty(episodeId)) {
                Debug.LogError("No episode id defined. Cannot save book.");
                return;
            }
            // An empty inspector field falls back to the contents of state.txt in the persistent
            // data folder.
            if (string.IsNullOrEmpty(state)) {
                state = IOFile.ReadAllText(Application.persistentDataPath + "/state.txt");
            }
            // int.Parse throws if episodeId is not a whole number, and then no upload starts.
            Common.RestManager.SaveBook(int.Parse(episodeId), state, onCompletion, onError);
        }

        private void onCompletion() {
            Debug.Log("State overwritten");
        }

        private void onError(RestCallError error) {
            Debug.LogErrorFormat("Overwrite failed: {0}", error.Response.Message);
        }
    }
}
