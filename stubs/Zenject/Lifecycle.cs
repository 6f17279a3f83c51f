// Stand-in for Zenject's lifecycle interfaces (System.IDisposable is used as in Zenject, not redeclared).
namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface ILateDisposable
    {
        void LateDispose();
    }
}
