/*
 * Contract for objects that can be interacted with, stopped, and queried for interactability.
 */
namespace Jalnolin.Common
{
    public interface IInteractable
    {
        bool CanInteract { get; }

        void Interact();

        void Stop();
    }
}
