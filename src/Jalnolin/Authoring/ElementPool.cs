/*
 * Keeps one scene-wide map from framework element data to its UI element, so a UI element built
 * once can be found again from its data. The first instance to wake becomes the static instance
 * and listens for BookFontStyleChanged; each such message gives every pooled text element the new
 * default font settings. The static helpers all go through instance, so they need Awake to have
 * run first.
 */
using System.Collections.Generic;
using Jalnolin.Authoring.Ui;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using Prime31.MessageKitLite;
using UnityEngine;

using Element = Jalnolin.Framework.Elements.Element; 
using FontStyle = Jalnolin.Framework.FontStyle;

namespace Jalnolin.Authoring {
    
    public class ElementPool : MonoBehaviour, IMessageReceiver<FontStyle> {
     
        public static ElementPool instance;
        
        Dictionary<Element, Ui.Element> pool = new Dictionary<Jalnolin.Framework.Elements.Element, Ui.Element>();

        /// <summary>
        /// Returns null rather than throwing when the data has no entry.
        /// </summary>
        private Ui.Element this[Element data] {
            get { return pool.TryGetValue(data, out var result) ? result : null; }    
        }

        public void Awake() {
            // A second pool destroys its own object, so only the first one keeps serving lookups.
            if (instance != null) {
                Destroy(gameObject);
                return;
            }

            instance = this;
            this.AddObserver(Events.BookFontStyleChanged);
        }
        
        void OnDestroy () {
            this.RemoveObserver(Events.BookFontStyleChanged );
        }
        
        public static Ui.Element RetrieveElement(Element data) {
            return instance[data];
        }

        public static void CacheElement(Ui.Element element) {
            // The first element cached for a data object stays; later ones for the same data are
            // ignored.
            if (!instance.pool.ContainsKey(element.Data)) {
                instance.pool.Add(element.Data, element);
            }
        }

        public static bool IsElementPooled(Ui.Element element) {
            // ContainsValue scans every entry, unlike the key lookup in the overload below.
            return instance.pool.ContainsValue(element);
        }
        
        public static bool IsElementPooled(Element data) {
            return instance.pool.ContainsKey(data);
        }

        private void changeDefaultFontStyle(FontStyle payload) {
            foreach (var pair in pool) {
                // Only entries whose data is a framework Text element get the font settings; all
                // others are skipped.
                if (pair.Key is Jalnolin.Framework.Elements.Text) {
                    var uiElement = pair.Value;
                    uiElement.DefaultFontSettings = payload;
                }
            }
        }
        
        public void onMessageReceived(int messageType, FontStyle payload) {
            switch ((Events) messageType){
                case Events.BookFontStyleChanged:
                    changeDefaultFontStyle(payload);
                    break;
            }
        }

    }
}
