/*
 * Asset that holds a single Animation reference for a page.
 */
using UnityEngine;

namespace Jalnolin.Player.Ui.Data {
    public class PageSettings : ScriptableObject {
        public Animation Animation;
    }
}
