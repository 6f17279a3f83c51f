/*
 * Scene lifecycle hooks for create, open and destroy, plus scene id.
 */
namespace Interfaces
{
    public interface IBaseSceneController
    {
        void OnSceneCreate();
        void OnSceneOpen();
        void OnSceneDestroy();
        int GetSceneId { get; }
    }
}
