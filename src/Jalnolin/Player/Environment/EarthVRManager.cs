/*
 * At Awake, deactivates each listed object when VR is enabled in the login credentials and
 * activates it otherwise.
 */
using UnityEngine;
using Jalnolin.Common;

namespace Jalnolin.Player.Environment
{
    public class EarthVRManager : MonoBehaviour
    {
        [SerializeField] private GameObject[] m_GameObjectToDisableOnVR;
        
        private void Awake()
        {
            foreach (var o in m_GameObjectToDisableOnVR)
            {
                o.SetActive(!LoginCredentials.VrEnabled);
            }
        }
    }
}
