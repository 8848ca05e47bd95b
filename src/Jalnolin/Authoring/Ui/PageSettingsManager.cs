using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Authoring.Ui.Settings;
using Jalnolin.Framework;
using Jalnolin.Framework.Minigames.Edit;

namespace Jalnolin.Authoring.Ui {
    [RequireComponent(typeof(Page))]
    public class PageSettingsManager : MonoBehaviour {
        private Page page;

        private void Awake() {
            page = this.GetComponent<Page>();
        }
    }
}
