/*
 * Caches the Page component that RequireComponent guarantees on this object; nothing else is done
 * with it here.
 */
using UnityEngine;
using Prime31.MessageKitLite;
using Jalnolin.Framework;

namespace Jalnolin.Authoring.Ui {
    [RequireComponent(typeof(Page))]
    public class PageSettingsManager : MonoBehaviour {
        private Page page;

        private void Awake() {
            page = this.GetComponent<Page>();
        }
    }
}
