/*
 * One page surface of the displayed book. It holds the rendered spread and rendering index it
 * shows and a left or right page type set in the inspector, and callers can change its material or
 * show and hide its renderer.
 */
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using Jalnolin.Player.Rendering;
using UnityEngine;

namespace Jalnolin.Player.Display
{
    public class Page : MonoBehaviour
    {
        /// <summary>
        /// InteractionManager reads this to map a click on the page back to the spread's render.
        /// </summary>
        public Rendering.Spread RenderedSpread { get; set; }

        public int RenderingIndex { get; set; }

        [SerializeField]
        private Renderer meshRenderer;

        /// <summary>
        /// Set in the inspector; it decides which half of the rendered spread a click on this page
        /// maps to.
        /// </summary>
        [SerializeField]
        private Jalnolin.Framework.Page.Types pageType;

        public Material Material
        {
            set
            {
                meshRenderer.material = value;
            }
        }

        public Jalnolin.Framework.Page.Types PageType
        {
            get
            {
                return pageType;
            }
        }

        /// <summary>
        /// Show and Hide only toggle the renderer; the game object stays active.
        /// </summary>
        public void Show()
        {
            meshRenderer.enabled = true;
        }

        public void Hide()
        {
            meshRenderer.enabled = false;
        }
    }
}
