/*
 * Wraps one book element on a page. It spawns the graphic component that matches the element's
 * data type, places it by position, rotation, size and z order, and attaches optional sound,
 * animation and link behaviours. Assigning Data drives everything through updateElement, which
 * updates transforms and controllers first and spawns the graphic on the first assignment.
 * Interact and Stop fan out to the graphic and each controller, and the tween methods let the
 * animation system move the element through the same setters.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jalnolin.Common;
using Jalnolin.Framework;
using Jalnolin.Framework.Elements;
using UnityEngine;
using Animation = Jalnolin.Framework.Animation;
using Vector2 = UnityEngine.Vector2;

namespace Jalnolin.Player.Rendering {
    [RequireComponent(typeof(RectTransform))]
    public class Element : MonoBehaviour, IAutoPlayable, IAnimatable, IInteractable {
        private Jalnolin.Framework.Elements.Element data;
        private int index;
        private bool isAutoplay;

        [SerializeField]
        private GameObject textPrefab;
        
        [SerializeField]
        private GameObject imagePrefab;

        [SerializeField]
        private GameObject videoPrefab;

        private IElement element;
        private IInteractable interactableElement;
        private IAutoPlayable autoPlayableElement;
        private RectTransform rectTransform;
        private ElementSoundController soundController;
        private ElementInteractionController interactionController;
        private ElementAnimationController animationController;
        private ElementLinkController linkController;
        /// <summary>
        /// Maps rendering component types to their prefabs; Awake fills it for Image, Text and
        /// Video only.
        /// </summary>
        private Dictionary<Type, GameObject> prefabMap;

        /// <summary>
        /// Controllers are created once, the first time the data calls for them, and are never
        /// removed. A later assignment without sound or a link still keeps the old controller, left
        /// with no clip or link.
        /// </summary>
        public Jalnolin.Framework.Elements.Element Data {
            get { return data; } 
            set {
                data = value;
                if (value.SoundId.HasValue && soundController == null) {
                    soundController = new ElementSoundController(gameObject);
                }
                if (value.Animation != null && animationController == null) {
                    animationController = new ElementAnimationController(this);
                }
                if (!string.IsNullOrEmpty(value.Link) && linkController == null) {
                    linkController = new ElementLinkController();
                }
                updateElement(value);
            }
        }
        public Framework.FontStyle DefaultFontSettings { private get; set; }
        public GameObject Graphic => element?.Graphic;
        
        /// <summary>
        /// Setting the index also reorders the transform among its siblings, which sets the draw
        /// order in the UI hierarchy.
        /// </summary>
        public int Index {
            set {
                index = value;
                transform.SetSiblingIndex(index);
            }
        }
        
        public Framework.Float2 Position {
            set { ((RectTransform) transform).anchoredPosition = (Vector2) value; }
        }

        public float Rotation {
            set {
                //Set Unity2D rotation, discard 3D rotation (temporary hack) + transform to [-180,180) range
                float rotation = value > 180 ? value - 360 : value;
                transform.rotation = Quaternion.AngleAxis(rotation, transform.forward);
            }
        }

        /// <summary>
        /// On the first Data assignment the graphic doesn't exist yet, so only the rect transform
        /// is resized at that point.
        /// </summary>
        public Framework.Float2 Size {
            set {
                rectTransform.sizeDelta = (Vector2) value;
                if (element != null) element.Size = (Vector2) value;
            }
        }
        
        public bool IsAutoPlay => isAutoplay;
        public bool CanInteract { get; private set; }
        
        public void Awake() {
            rectTransform = GetComponent<RectTransform>();
            interactionController = new ElementInteractionController(gameObject);
            prefabMap = new Dictionary<Type, GameObject>();
            prefabMap.Add(typeof(Image), imagePrefab);
            prefabMap.Add(typeof(Text), textPrefab);
            prefabMap.Add(typeof(Video), videoPrefab);
        }

        /// <summary>
        /// Looks up the rendering type for the data's runtime type in
        /// ClassMapper.PlayerRenderingMap, then calls spawnType with that type through reflection,
        /// passing the default font settings as default data.
        /// </summary>
        private void spawnElement(Jalnolin.Framework.Elements.Element elementData) {
            var method = GetType()
                .GetMethod("spawnType", BindingFlags.NonPublic | BindingFlags.Instance)
                .MakeGenericMethod(ClassMapper.PlayerRenderingMap[elementData.GetType()]);
            method.Invoke(this, new object[] {elementData, DefaultFontSettings});
        }

        /// <summary>
        /// The prefab is taken from prefabMap by T, so T must be one of the mapped types or the
        /// lookup throws. The spawned component is cast with as, so a component that doesn't
        /// implement IElement leaves element null. The interactable and autoplay hooks are read
        /// from the graphic and may be null.
        /// </summary>
        private void spawnType<T>(Jalnolin.Framework.Elements.Element data, object defaultData) where T : Component {
            name = $"{typeof(T).FullName} {data.ZIndex}";
            element = prefabMap[typeof(T)].Spawn<T>(transform) as IElement;
            element.DefaultData = defaultData;
            interactableElement = element.Graphic.GetComponent<IInteractable>();
            autoPlayableElement = element.Graphic.GetComponent<IAutoPlayable>();
        }
        
        private void updateElement(Jalnolin.Framework.Elements.Element data) {
            //Reset transforming
            Position = data.Position;
            Rotation = data.Rotation;
            Size = data.Size;
            Index = data.ZIndex;
            // interactionController is created in Awake, so this check only matters for a Data
            // assignment that happens before Awake.
            if (interactionController != null) {
                interactionController.UpdateSize((Vector2) data.Size);
            }
            if (soundController != null) {
                soundController.UpdateClip(data.SoundId.GetValueOrDefault());
                // CanInteract is only ever OR-ed, so once any controller has made it true it stays
                // true across later Data assignments.
                CanInteract |= soundController.CanInteract;
            }
            if (animationController != null) {
                animationController.UpdateData(data.Animation);
                CanInteract |= animationController.CanInteract;
            }
            if (linkController != null) {
                linkController.UpdateLink(data.Link);
                CanInteract |= linkController.CanInteract;
            }
            // Spawning happens after the controllers and transforms are updated. Later assignments
            // reuse the same graphic, even if the data type changes.
            if (element == null) {
                spawnElement(data);
            }
            element.Data = data;
            // Autoplay holds when either the animation or the graphic itself asks for it;
            // autoPlayableElement was set by the spawn above on the first call.
            isAutoplay = data.Animation != null ? data.Animation.IsAutoplay : false;
            isAutoplay |= autoPlayableElement != null ? autoPlayableElement.IsAutoPlay : false;
        }
    

        /// <summary>
        /// Forwards to the graphic and then to each controller that exists, in the same order Stop
        /// uses.
        /// </summary>
        public void Interact() {
            if (interactableElement != null) {
                interactableElement.Interact();
            }
            if (soundController != null) {
                soundController.Interact();
            }
            if (animationController != null) {
                animationController.Interact();
            }
            if (linkController != null) {
                linkController.Interact();
            }
        }

        public void Stop() {
            if (interactableElement != null) {
                interactableElement.Stop();
            }
            if (soundController != null) {
                soundController.Stop();
            }
            if (animationController != null) {
                animationController.Stop();
            }
            if (linkController != null) {
                linkController.Stop();
            }
        }

        /// <summary>
        /// Writes the anchored position directly and drops z, while rotation and size go through
        /// the setters so wrapping and graphic resizing still apply. The collider size isn't
        /// changed by TweenSize.
        /// </summary>
        public void TweenPosition(Vector3 position) {
            rectTransform.anchoredPosition = position;
        }
        public void TweenRotation(float angle) {
            Rotation = angle;
        }

        public void TweenSize(Vector3 size) {
            Size = (Framework.Float2) size;
        }
    }
}
