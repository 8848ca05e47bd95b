/*
 * Drag handling for playlist rows, with no behaviour beyond its base class.
 */
namespace Jalnolin.Authoring.Ui
{
    using UnityEngine;

    public class PlaylistEntryDragHandler : UiElementDragHandler<PlaylistEntryButton>
    {
    }
}
