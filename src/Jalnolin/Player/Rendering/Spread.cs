/*
 * Renders a two-page spread. Setting Data first applies each page's background, then spawns one
 * element per data element of both pages, lowest ZIndex first, tracking them for Clear,
 * AutoPlayElements and StopElements. Settings fall back from page settings to DefaultSettings, and
 * fonts from DefaultFontSettings to the spread's own page settings. Background sprites load
 * through ImageLibrary callbacks that may arrive late, so each callback checks the spread still
 * shows the data it requested.
 */
using System.Collections.Generic;
using System.Linq;
using Jalnolin.Common;
using Jalnolin.Framework;
using UnityEngine;
using UnityEngine.UI;
using FontStyle = Jalnolin.Framework.FontStyle;
using Page = Jalnolin.Framework.Page;

namespace Jalnolin.Player.Rendering {
    public class Spread : MonoBehaviour {
        public class SpreadData {
            public Page LeftPageData;
            public Page RightPageData;
        }

        private readonly Color transparentColor = new Color(0f, 0f, 0f, 0f);

        private SpreadData data;
        private Vector2 pageSize;

        private List<Element> elements = new List<Element>();

        [SerializeField] private UnityEngine.UI.Image leftPageBackground, rightPageBackground;

        [SerializeField] private GameObject elementPrefab;
        [SerializeField] private Transform elementContainer;

        /// <summary>
        /// Backgrounds are updated before elements are spawned, and the new elements are added to
        /// whatever is already in the elements list.
        /// </summary>
        public SpreadData Data {
            set {
                data = value;
                updateData();
                var elementData = new List<Jalnolin.Framework.Elements.Element>();
                if (value.LeftPageData != null) {
                    elementData.AddRange(data.LeftPageData.Elements);
                }
                if (value.RightPageData != null) {
                    elementData.AddRange(data.RightPageData.Elements);
                }
                drawElements(elementData);
            }
        }
        
        public FontStyle DefaultFontSettings { private get; set; }

        public Vector2 PageSize {
            get => pageSize;
            // The spread is two pages wide, so a 600 by 800 page gives a 1200 by 800 spread.
            set { 
                pageSize = value;
                ((RectTransform)transform).sizeDelta = new Vector2(value.x * 2, value.y);
            }
        }
        
        public PageSettings DefaultSettings { private get; set; }
        
        /// <summary>
        /// Uses the left page's settings when a left page exists, otherwise the right page's; Value
        /// requires that page to have settings.
        /// </summary>
        private PageSettings overridenSettings => HasLeftPage ? data.LeftPageData.Settings.Value : data.RightPageData.Settings.Value;
        
        public Canvas Canvas { get; set; }
        public Camera Camera { get; set; }
        
        /// <summary>
        /// Both page checks read data, so they need Data to have been set first.
        /// </summary>
        public bool HasLeftPage => data.LeftPageData != null;
        public bool HasRightPage => data.RightPageData != null;
        
        /// <summary>
        /// Destroys each element's GameObject and empties the list.
        /// </summary>
        public void Clear() {
            elements.ForEach(x => Destroy(x.Graphic));
            elements.Clear();
        }

        private void drawElements(List<Jalnolin.Framework.Elements.Element> elementData) {
            // Elements with lower ZIndex are spawned first and therefore sit lower in the sibling
            // order of the container.
            foreach(var data in elementData.OrderBy(x => x.ZIndex)) {
                spawnElement(data);
            }
        }

        private void spawnElement(Jalnolin.Framework.Elements.Element data) {
            var element = elementPrefab.Spawn<Element>(elementContainer, false);
            // The spread's own page font is read only when no DefaultFontSettings was given.
            element.DefaultFontSettings = DefaultFontSettings ?? overridenSettings.Font;
            element.Data = data;
            elements.Add(element);
        }
        
        private void updateData() {
            // A missing page gets no sprite and a fully transparent color, so its side of the
            // spread shows nothing.
            if (HasLeftPage) {
                applySettings(leftPageBackground, (data.LeftPageData.Settings ?? DefaultSettings));
            } else {
                leftPageBackground.sprite = null;
                leftPageBackground.color = transparentColor;
            }
            if (HasRightPage) {
                applySettings(rightPageBackground, (data.RightPageData.Settings ?? DefaultSettings));
            } else {
                rightPageBackground.sprite = null;
                rightPageBackground.color = transparentColor;
            }
        }

        private void applySettings(UnityEngine.UI.Image background, PageSettings settings) {
            // A page without its own background takes the background from DefaultSettings, whose
            // Background must then be set.
            applyBackgroundSettings(background, settings.Background ?? DefaultSettings.Background.Value);
        }

        private void applyBackgroundSettings(UnityEngine.UI.Image background, BackgroundSettings settings) {
            // The callback may arrive after the image was replaced or destroyed, so it checks the
            // target is still alive and still shows the data it was asked for. The returned sprite
            // is applied immediately and may be replaced when the callback fires.
            var requestedData = data;
            var imageData = ImageLibrary.Instance.GetAsset(settings.ImageId, delegate(Sprite sprite) {
                if (background != null && requestedData == data) {
                    // fix for editing rapidly where any outdated callbacks can get thru
                    background.sprite = sprite;
                }
            });
            background.sprite = imageData;
            // Without a tint the sprite is drawn in plain white, unchanged.
            background.color = settings.Tint ?? Color.white;
        }

        /// <summary>
        /// Only elements that have an IAutoPlayable component and report IsAutoPlay are started.
        /// </summary>
        public void AutoPlayElements() {
            elements.ForEach(delegate(Element x) {
                var autoplayable = x.GetComponent<IAutoPlayable>();
                if (autoplayable != null && autoplayable.IsAutoPlay) {
                    autoplayable.Interact();
                }
            });
        }
        
        public void StopElements() => elements.ForEach(x => x.Stop());
        
        private void OnDestroy() {
            StopElements();
        }
        
        
        override public string ToString() {
            return name;
        }
    }
}
