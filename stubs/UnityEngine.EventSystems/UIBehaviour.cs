// Stand-in for UnityEngine.EventSystems.UIBehaviour: the MonoBehaviour base of the UI components,
// with the Unity messages that UI subclasses override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
