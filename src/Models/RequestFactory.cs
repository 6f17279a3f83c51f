using Zenject;

namespace Models
{
    /// <summary>
    /// Creates request models through the container, so their [Inject] fields are filled.
    /// </summary>
    public class RequestFactory : PlaceholderFactory<RequestModel>
    {
        [Inject]
        private DiContainer _container;

        public T Create<T>() where T : RequestModel
        {
            return _container.Instantiate<T>();
        }
    }
}
