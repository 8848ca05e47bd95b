/*
 * Holds inspector references to six help menu buttons; nothing here attaches listeners, so clicks
 * run no code from this class.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnolin.Authoring.Ui
{
    public class HelpMenuManager : MonoBehaviour
    {
        [SerializeField]
        private Button helpTopicsButton;
        [SerializeField]
        private Button checkForUpdatesButton;
        [SerializeField]
        private Button visitColabToolButton;
        [SerializeField]
        private Button systemInfoButton;
        [SerializeField]
        private Button homepageButton;
        [SerializeField]
        private Button aboutButton;
    }
}
