/*
 * Keeps its GameObject across scene loads. With m_Singleton set, the first such object is stored
 * in instance, and later ones destroy their whole GameObject.
 */
using UnityEngine;

namespace Jalnolin.Common
{
    [DisallowMultipleComponent]
    public class Persistent : MonoBehaviour
    {
        [SerializeField]
        private bool m_Singleton;

        public static Persistent instance;

        public void Awake()
        {
            if (m_Singleton)
            {
                if (instance != null)
                {
                    Destroy(gameObject);
                    return;
                }
                instance = this;
            }
            DontDestroyOnLoad(gameObject);
        }
    }
}
