// Stands in for Unity's SceneManager and LoadSceneMode. A scene is what the builder the host registered under its
// name (EngineHost.RegisterScene) creates. Loading happens at the end of the current frame (LoadScene) or of the
// next frame (LoadSceneAsync, whose AsyncOperation is done from then on); a load asked for between frames happens
// at the start of the next EngineHost.Frame(). Single mode first destroys every root object not kept by
// DontDestroyOnLoad. An unknown name logs an error and loads nothing.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.QueueLoad(sceneName, mode, 0);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.QueueLoad(sceneName, mode, 1);
        }
    }

    // A loaded scene: its name and root objects in order.
    internal sealed class SceneData
    {
        internal readonly string m_Name;
        internal readonly List<GameObject> m_Roots = new List<GameObject>();

        internal SceneData(string name)
        {
            m_Name = name;
        }
    }
}
