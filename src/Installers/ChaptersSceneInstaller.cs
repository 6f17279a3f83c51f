/*
 * Binds the chapters scene's profile and chapter controllers as single instances and takes its two
 * views from the scene or from prefabs. It also binds a memory pool whose ChapterView items are
 * created from the Prefabs/UI/ChapterView resource.
 */
using UnityEngine;
using Zenject;
using UI.View;
using UI.Controllers;

namespace Installers
{
    public class ChaptersSceneInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            
            Container.BindInterfacesAndSelfTo<ProfileController>().AsSingle();
            Container.BindInterfacesAndSelfTo<ChaptersViewController>().AsSingle();
            
            Container.BindFromSceneOrPrefab<ProfileView>();
            Container.BindFromSceneOrPrefab<ChaptersSceneView>();
            Container.BindMemoryPool<ChapterView, ChapterView.Pool>().FromComponentInNewPrefab(Resources.Load<ChapterView>("Prefabs/UI/ChapterView"));
        }
    }
}
