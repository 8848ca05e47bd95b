// Stands in for Unity's Canvas and CanvasGroup: components that keep their state (no rendering here).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts { get; set; } = true;

        public bool interactable { get; set; } = true;
    }
}
