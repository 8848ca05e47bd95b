/*
 * Shows this object's tooltip after the pointer rests on it for Config.TooltipDelay seconds, and
 * hides it when the pointer leaves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Jalnolin.Common;

namespace Jalnolin.Authoring.Ui
{
    public class TooltipBehaviour : MonoBehaviour, ITooltipPopup, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private string text = null;

        /// <summary>
        /// Static and created by the first Start that runs, so every tooltip shares one
        /// WaitForSeconds.
        /// </summary>
        private static WaitForSeconds delay;

        public string Text
        {
            get
            {
                return text;
            }
        }

        private void Start()
        {
            if(delay == null)
            {
                delay = new WaitForSeconds(Config.TooltipDelay);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            StartCoroutine(showTooltip());
        }

        private IEnumerator showTooltip()
        {
            yield return delay;
            MiscelaneousMessageKitExtensions.ShowTooltip(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Stopping the coroutine first means a pointer that leaves before the delay never
            // shows the tooltip.
            StopAllCoroutines();
            MiscelaneousMessageKitExtensions.HideTooltip(this);
        }
    }
}
