/*
 * Configures the app-wide Zenject container. It sets input and frame-rate options, declares
 * signals, binds scriptable-object assets, and registers services, models and popup controllers,
 * mostly as singletons. Order matters: a few objects are resolved and initialized while binding is
 * still in progress, so everything they depend on must be bound above those calls. Start then
 * launches the multiplayer and scene managers, creates the shop controller and hides the debug
 * console.
 */
using Assets.External.Quavinor.Scripts.Core;
using Crossword;
using Enums;
using Firebase;
using IngameDebugConsole;
using Models;
using Purchasing;
using ScriptableObjects;
using Services;
using Signals;
using UI.Controllers.Popups;
using UI.Managers;
using UI.View.Popups;
using UnityEngine;
using Zenject;

public class ToolsInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        // Runs first so the touch and frame-rate settings are in place before any bound object is
        // created.
        Init();

        Container.Bind<DebugLogPopup>().FromComponentInNewPrefabResource("IngameDebugConsole").AsSingle();

        // Signals are declared before the services and controllers that use them are bound.
        DeclareSignals();
        BindScriptableObjects();

        Container.BindInterfacesAndSelfTo<PlayerProfile>().AsSingle();

        // InstantiateComponent adds the component to a fresh GameObject and injects it right away.
        // The name only labels that object in the hierarchy. The same pattern repeats for the next
        // managers.
        var unityCallbacksSender = Container.InstantiateComponent<UnityCallbacksSender>(new GameObject());
        unityCallbacksSender.name = "AppStateCallback";
        Container.BindFromSceneOrPrefab<UnityCallbacksSender>("Prefabs/Scripts/");

        var internetManager = Container.InstantiateComponent<InternetManager>(new GameObject());
        internetManager.name = "InternetManager";
        Container.BindFromSceneOrPrefab<InternetManager>("Prefabs/Scripts/");

        var firebaseManager = Container.InstantiateComponent<FirebaseManager>(new GameObject());
        firebaseManager.name = "FirebaseManager";
        Container.BindFromSceneOrPrefab<FirebaseManager>("Prefabs/Scripts/");

        Container.BindInterfacesAndSelfTo<AnalyticsManager>().AsSingle();

        var appodealManager = Container.InstantiateComponent<AppodealManager>(new GameObject());
        appodealManager.name = "AppodealManager";
        Container.BindFromSceneOrPrefab<AppodealManager>("Prefabs/Scripts/");

        // Instantiated from Resources without a binding, so nothing can resolve it by type here.
        Container.InstantiatePrefabResource("PrefabManager");

        Container.BindFactory<BasePopupView, BasePopupView.Factory>();
        // Zenject factories create RequestModel instances through the container, which is how
        // their [Inject] fields get filled.
        Container.BindFactory<RequestModel, RequestFactory>();

        Container.BindInterfacesAndSelfTo<ProgressModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<CompletedLevelsCacheModel>().AsSingle();
        Container.BindInterfacesAndSelfTo<ServicesHolder>().AsSingle();
        Container.BindInterfacesAndSelfTo<PoolMananger>().AsSingle();
        Container.BindInterfacesAndSelfTo<AppData>().AsSingle();
        Container.BindInterfacesAndSelfTo<DataManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<MultiplayerManager>().AsSingle();

        Container.Bind<NotificationPopupView>().FromComponentInNewPrefabResource("NotificationCanvas").AsSingle();
        Container.Bind<PopupManager>().FromComponentInNewPrefabResource("PopupManager").AsSingle();

        Container.BindInterfacesAndSelfTo<NotificationPopupController>().AsSingle();
        Container.BindInterfacesAndSelfTo<SelectLevelPopupController>().AsSingle();
        Container.BindInterfacesAndSelfTo<GameDataInitiator>().AsSingle();

        // Resolved here, during install, so GameDataInitiator and its dependencies are created
        // now. They can only use bindings declared above this point.
        var gameData = Container.Resolve<GameDataInitiator>();
        gameData.Initialize();

        Container.BindInterfacesAndSelfTo<CommandManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<NoInternetConnectionPopupController>().AsSingle();
        Container.BindInterfacesAndSelfTo<FileManager>().AsSingle();
        // Bound only to the interface, so resolving PurchaseHelper by its class finds no binding.
        Container.Bind<IPurchaseHelper>().To<PurchaseHelper>().AsSingle();
        Container.BindInterfacesAndSelfTo<StoreManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<ShopViewController>().AsSingle();
        Container.BindInterfacesAndSelfTo<OopsPopupController>().AsSingle();
        Container.BindInterfacesAndSelfTo<HoorayPopupController>().AsSingle();
        Container.BindInterfacesAndSelfTo<SuccessPurchasePopupController>().AsSingle();
        Container.BindInterfacesAndSelfTo<SearchPopupController>().AsSingle();
        Container.BindInterfacesAndSelfTo<TutorialManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<AppSceneManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<NotificationHelper>().AsSingle();

        // Initialized after the controllers above are bound. The two controllers bound after this
        // call are not available at that moment.
        var popupManager = Container.Resolve<PopupManager>();
        popupManager.Initialize();

        Container.BindInterfacesAndSelfTo<LevelCompletePopupController>().AsSingle();
        Container.BindInterfacesAndSelfTo<DefinitionsPopupController>().AsSingle();

    }

    /// <summary>
    /// SignalBusInstaller must run before the DeclareSignal calls. A signal type must be declared
    /// here before it is fired or subscribed.
    /// </summary>
    void DeclareSignals()
    {
        SignalBusInstaller.Install(Container);
        Container.DeclareSignal<LevelCompletedSignal>();
        Container.DeclareSignal<TestRequestSignal>();
        Container.DeclareSignal<ChangePvpLevelSignal>();
        // A closed generic signal type is declared on its own, so ShowPopup for any other view
        // type would need its own declaration.
        Container.DeclareSignal<ShowPopup<UI.View.Popups.ShopPopupView>>();
        Container.DeclareSignal<ShowShopPopupSignal>();
        Container.DeclareSignal<ShowNewNetworkGamePopupSignal>();
		Container.DeclareSignal<ShowPlayWithBuddiesPopupSignal>();
		Container.DeclareSignal<ShareLinkWithFriendsSignal>();
        Container.DeclareSignal<YesInternetConnectionSignal>();
        Container.DeclareSignal<NoInternetConnectionSignal>();
        Container.DeclareSignal<OopsPopupSignal>();
        Container.DeclareSignal<HoorayPopupSignal>();
        Container.DeclareSignal<SuccessPurchasePopupSignal>();
        Container.DeclareSignal<OpenSearchPopupSignal>();
        Container.DeclareSignal<CloseSearchPopupSignal>();
        Container.DeclareSignal<OpenNotificationPopupSignal>();
        Container.DeclareSignal<NotificationPopupSignal>();
        Container.DeclareSignal<ClearNotificationPopupSignal>();
        Container.DeclareSignal<OpenDailyRewardPopupSignal>();
        Container.DeclareSignal<LoadRewardSignal>();
        Container.DeclareSignal<LoadNexLevelSignal>();
        Container.DeclareSignal<ShowDefinitionsForWords>();

    }

    /// <summary>
    /// Each asset is loaded from a Resources path and bound as a single shared instance.
    /// </summary>
    void BindScriptableObjects()
    {
        Container.Bind<GameParamsScriptableObject>().FromScriptableObjectResource("so/params").AsSingle();
        Container.Bind<LevelsScriptableObject>().FromScriptableObjectResource("so/level").AsSingle();
        Container.Bind<WorldsScriptableObject>().FromScriptableObjectResource("so/world").AsSingle();
        Container.Bind<PlayerRanksData>().FromScriptableObjectResource("so/PlayerRanks").AsSingle();
        Container.Bind<PurchaseData>().FromScriptableObjectResource("so/PurchaseData").AsSingle();
        Container.Bind<WorldsData>().FromScriptableObjectResource("so/Worlds Data").AsSingle();
        Container.Bind<DefinitionsDictionary>().FromScriptableObjectResource("definitions_en").AsSingle();
        Container.Bind<AppVersionData>().FromScriptableObjectResource("AppVersionData").AsSingle();

        // Debug builds load a separate base profile asset, so the two kinds of build start from
        // different default profile data.
        if (UnityEngine.Debug.isDebugBuild) {
            Container.Bind<BasePlayerProfileData>().FromScriptableObjectResource("so/PlayerProfileBaseDebug").AsSingle();
        } else {
            Container.Bind<BasePlayerProfileData>().FromScriptableObjectResource("so/PlayerProfileBase").AsSingle();
        }
    }

    /// <summary>
    /// After base.Start, these services are resolved and started by hand. ShopViewController is
    /// only resolved so that its instance gets created.
    /// </summary>
    public override void Start()
    {
        base.Start();
        Container.Resolve<MultiplayerManager>().Start();
        Container.Resolve<ShopViewController>();
        Container.Resolve<AppSceneManager>().Start();
        Container.Resolve<DebugLogPopup>().Hide();
    }

    /// <summary>
    /// Turns off multi-touch so only one touch is reported, and asks for 60 frames per second.
    /// </summary>
    private void Init()
    {
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;
    }
}
