/*
 * Binds the main menu's controllers as single instances and takes its views from the scene or from
 * prefabs. Start then starts the menu view controller and registers it with the scene manager.
 */
using Crossword;
using UI;
using UI.Controllers;
using UI.Managers;
using UI.View;
using UnityEngine;
using Zenject;

public class MenuInstaller : MonoInstaller
{
  

    [Inject] AppSceneManager _appSceneManager;

    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<MainMenu>().AsSingle();
        
        Container.BindInterfacesAndSelfTo<CurrentProgressViewController>().AsSingle();
        Container.BindFromSceneOrPrefab<MainScreenView>();


        Container.BindInterfacesAndSelfTo<ProfileController>().AsSingle();
        Container.BindInterfacesAndSelfTo<MainMenuViewController>().AsSingle();
        

        Container.BindFromSceneOrPrefab<ProfileView>();
        Container.BindFromSceneOrPrefab<CurrentProgressView>();
        Container.BindFromSceneOrPrefab<MultiplayerMenuView>();

        Container.BindInterfacesAndSelfTo<NewNetworkGamePopupController>().AsSingle();
        Container.BindInterfacesAndSelfTo<DailyRewardPopupController>().AsSingle();

    }


    public override void Start()
    {
        base.Start();
        
        // Both Resolve calls return the same single instance, so the controller that is started
        // here is the one the scene manager registers.
        Container.Resolve<MainMenuViewController>().Start();
        _appSceneManager.AddSceneControllerFromContainer(Container.Resolve<MainMenuViewController>());

    }
}
