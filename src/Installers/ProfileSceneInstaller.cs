/*
 * Takes the profile scene's views from the scene or from prefabs and binds its three controllers
 * as single instances. Once the container is built, it registers the profile-and-options
 * controller with the scene manager.
 */
using UnityEngine;
using Zenject;
using UI.View;
using UI.Controllers;
using UI.Controllers.Popups;
using UI.Managers;

namespace Installers
{
    public class ProfileSceneInstaller : MonoInstaller
    {
        [Inject] AppSceneManager _appSceneManager;
        
        public override void InstallBindings()
        {
            Container.BindFromSceneOrPrefab<ProfileSceneView>();
            Container.BindFromSceneOrPrefab<AvatarSelectorView>();


            Container.BindInterfacesAndSelfTo<ProfileAndOptionsViewController>().AsSingle();
            Container.BindInterfacesAndSelfTo<AvatarSelectorController>().AsSingle();
            Container.BindInterfacesAndSelfTo<CollectedWordsDefinitionPopupController>().AsSingle();
            
        }


        public override void Start()
        {
            base.Start();
            
            // Resolve returns the single instance bound in InstallBindings, so the scene manager
            // gets the same controller the container uses.
            _appSceneManager.AddSceneControllerFromContainer(Container.Resolve<ProfileAndOptionsViewController>());
            
        }
    }
}
