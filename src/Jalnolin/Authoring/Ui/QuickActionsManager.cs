/*
 * Adds no members of its own and behaves as EditMenuManager.
 */
using Prime31.MessageKitLite;

namespace Jalnolin.Authoring.Ui
{
    public class QuickActionsManager : EditMenuManager
    {
    }
}
