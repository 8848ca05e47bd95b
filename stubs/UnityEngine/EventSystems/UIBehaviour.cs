// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: the base of the UI components. The
// engine messages the UI classes (and the project's CustomInputField) override are protected
// virtual here, as Unity declares them.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
