/*
 * An interactable that also reports whether it should play automatically.
 */
namespace Jalnolin.Common
{
    public interface IAutoPlayable : IInteractable
    {
        bool IsAutoPlay { get; }
    }
}
