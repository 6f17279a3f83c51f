// Stand-in for Zenject's [Inject] attribute: marks an instance field for field injection.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InjectAttribute : Attribute
    {
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
