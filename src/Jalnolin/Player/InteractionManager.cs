/*
 * Turns clicks on the displayed book into interactions with elements in the offscreen render
 * scene. A mouse-down is raycast from the main camera against the BookDisplay layer. The local hit
 * point on a page is mapped to a point relative to the rendering camera, and a second ray along +z
 * against the BookRender layer finds the element's collider. An element reacts only if it
 * implements IInteractable and is not set to autoplay.
 */
using Jalnolin.Common;
using Jalnolin.Framework.Input;
using Jalnolin.Player.Display;
using Jalnolin.Player.Rendering;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalnolin.Player
{
    public class InteractionManager
    {
        private const float MAX_RAYCAST_DISTANCE = 1000f;
        private const float RAYCAST_Z_FIX = -20f;

        private InputManager inputManager;
        private Camera renderingCamera;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Jalnolin.Player.InteractionManager"/> class.
        /// </summary>
        /// <param name="inputManager">Input manager.</param>
        public InteractionManager(InputManager inputManager, Camera renderingCamera)
        {
            // Subscribing here sends every later mouse-down through interactWithElement.
            inputManager.OnMouseDown += interactWithElement;
            this.inputManager = inputManager;
            this.renderingCamera = renderingCamera;
        }

        /// <summary>
        /// Tries to interact with the element of IInteractable type that the user interacted with.
        /// </summary>
        /// <param name="screenPosition">Screen position.</param>
        private void interactWithElement(Vector2 screenPosition)
        {
            IInteractable interactable = GetInteractableAtPosition(screenPosition);
            if (interactable != null)
            {
                interactable.Interact();
            }
        }

        /// <summary>
        /// Gets the IInteractable component at the screen position.
        /// </summary>
        /// <returns>The IInteractable if exists, null otherwise.</returns>
        /// <param name="screenPosition">Screen position.</param>
        public IInteractable GetInteractableAtPosition(Vector2 screenPosition)
        {
            Collider interactedCollider;
            castRay(screenPosition, out interactedCollider);
            if (interactedCollider != null)
            {
                IInteractable interactableComponent = interactedCollider.GetComponent<IInteractable>();
                IAutoPlayable autoPlayableComponent = interactedCollider.GetComponent<IAutoPlayable>();
                // A collider with IInteractable counts unless it also has IAutoPlayable with
                // IsAutoPlay true.
                if (interactableComponent != null && (autoPlayableComponent == null || !autoPlayableComponent.IsAutoPlay))
                {
                    return interactableComponent;
                }
            }
            return null;
        }

        /// <summary>
        /// Casts the ray and returns the first collider that it interacts with.
        /// </summary>
        /// <param name="screenPosition">Screen position.</param>
        /// <param name="collider">Collider.</param>
        private void castRay(Vector2 screenPosition, out Collider collider)
        {
            collider = null;
            // When UI is under the pointer the click never reaches the book. The check uses the
            // current mouse position, not screenPosition.
            if (IsPointerOverUIObject())
            {
                return;
            }
            Ray cameraRay = Camera.main.ScreenPointToRay(screenPosition);
            Debug.DrawRay(cameraRay.origin, cameraRay.direction * 100, Color.yellow, 5);
            RaycastHit displayHit;
            // The mask 1 << layer index selects only the BookDisplay layer.
            if (Physics.Raycast(cameraRay, out displayHit, MAX_RAYCAST_DISTANCE, 1 << LayerMask.NameToLayer("BookDisplay")))
            {
                // The hit point is put into the hit transform's local space. The mapping below
                // treats it as running from -0.5 to 0.5 on x and y.
                Vector3 hitPoint = displayHit.transform.InverseTransformPoint(displayHit.point);
                // The Page is looked up on the parent of the hit transform; if that parent has
                // none, the click is dropped.
                Display.Page page = displayHit.transform.parent.GetComponent<Display.Page>();
                if (page == null)
                {
                    return;
                }
                raycastToRenderingSpread(page.RenderedSpread, page.PageType, hitPoint, out collider);
            }
        }

        /// <summary>
        /// Makes a raycast to the rendering camera using the saved render texture of a spread.
        /// </summary>
        /// <param name="renderedSpread">Rendered spread.</param>
        /// <param name="pageType">Page type.</param>
        /// <param name="localHitPoint">Local hit point.</param>
        /// <param name="collider">Collider.</param>
        public void raycastToRenderingSpread(Spread renderedSpread, Framework.Page.Types pageType, Vector3 localHitPoint, out Collider collider)
        {
            collider = null;
            if (renderedSpread == null)
            {
                return;
            }
            // Right pages map to x from 0 to the page width, and left pages to x from minus the
            // width to 0, relative to the rendering camera.
            float xOffsetMultiplier = pageType == Framework.Page.Types.Right ? 0 : -1;
            float xOffset = renderedSpread.PageSize.x * xOffsetMultiplier;
            Vector2 halfPageSize = renderedSpread.PageSize * 0.5f;
            // For example, with a page 10 wide and 14 high, a left-page hit at local (0.25, 0)
            // gives x = Lerp(0,10,0.75) - 10 = -2.5, y = Lerp(-7,7,0.5) = 0, and z = -20.
            Vector3 rayOrigin = new Vector3(
                                    Mathf.Lerp(0, renderedSpread.PageSize.x, Mathf.InverseLerp(-0.5f, 0.5f, localHitPoint.x)) + xOffset,
                                    Mathf.Lerp(halfPageSize.y * (-1), halfPageSize.y, localHitPoint.y + 0.5f),
                                    RAYCAST_Z_FIX);
            // The origin is offset from the rendering camera's position, so the ray starts 20
            // units behind it on z and points forward into the spread.
            Vector3 renderingShotOrigin = renderingCamera.transform.position + rayOrigin;
            Debug.DrawLine(renderingShotOrigin, renderingShotOrigin + (new Vector3(0, 0, 1) * 100), Color.red, 5);
            RaycastHit interactableHit;
            if (Physics.Raycast(renderingShotOrigin, Vector3.forward, out interactableHit, MAX_RAYCAST_DISTANCE, 1 << LayerMask.NameToLayer("BookRender")))
            {
                collider = interactableHit.collider;
            }
        }

        /// <summary>
        /// Any UI raycast result under the mouse counts, using the current EventSystem.
        /// </summary>
        private bool IsPointerOverUIObject()
        {
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            return results.Count > 0;
        }
    }
}
