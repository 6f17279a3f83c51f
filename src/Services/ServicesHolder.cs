using Zenject;

namespace Services
{
    /// <summary>
    /// Static access to services for objects that are not injected.
    /// </summary>
    public class ServicesHolder : IInitializable
    {
        [Inject] private DataManager _dataManager;

        public static ServicesHolder Instance { get; private set; }

        public DataManager DataManager => _dataManager;

        public void Initialize()
        {
            Instance = this;
        }
    }
}
