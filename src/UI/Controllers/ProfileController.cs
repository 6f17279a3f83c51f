/*
 * Keeps the main-menu profile header in sync. Initialize fills the ProfileView once with coins,
 * level, experience progress, name and avatar. It then redraws the view whenever the data manager
 * reports a coin or experience change, or the multiplayer manager reports a profile update.
 * Tapping the shop fires the shop popup signal, and tapping the profile queues a command that
 * loads the Profile scene. LateDispose removes exactly the handlers that Initialize added.
 */
using System.Threading.Tasks;
using UI.Managers;
using UI.View;
using UnityEngine;
using Zenject;
using Services;
using Enums;

namespace UI.Controllers
{
    public class ProfileController : IInitializable, ILateDisposable
    {
        [Inject] private ProfileView _profileView;
        [Inject] private Crossword.PlayerProfile _playerProfile;
        [Inject] private DataManager _dataManager;
        [Inject] private CommandManager _commandManager;
        [Inject] private SignalBus _signalBus;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private FileManager _fileManager;
        [Inject] private Crossword.MultiplayerManager _multiplayerManager;

        public void Initialize()
        {
            // Called before subscribing so the header shows data even if no change event ever
            // fires.
            UpdateProfile();
            _profileView.ShopButtonClickEvent += ProfileViewOnShopButtonClickEvent;
            _profileView.ProfileClickEvent += ProfileViewOnProfileClickEvent;

            _dataManager.CoinsCountChanged += UpdateProfile;
            _dataManager.ExpCountChanged += UpdateProfile;
            _multiplayerManager.ProfileUpdateEvent += UpdateProfile;
        }

        private void ProfileViewOnProfileClickEvent()
        {
            // The scene load is queued in the command manager under the main menu scene name
            // instead of running directly.
            _commandManager.AddCommand(new Command(LoadProfileScene), AppScenes.mainMenu.ToString());
        }

        private async Task LoadProfileScene()
        {
            await _appSceneManager.LoadScene(ProjectScenes.Profile);
        }

        private void ProfileViewOnShopButtonClickEvent()
        {
            _signalBus.Fire(new Signals.ShowShopPopupSignal() { sceneId = ScreenId.profile });
        }

        public void LateDispose()
        {
            _profileView.ShopButtonClickEvent -= ProfileViewOnShopButtonClickEvent;
            _profileView.ProfileClickEvent -= ProfileViewOnProfileClickEvent;

            _dataManager.CoinsCountChanged -= UpdateProfile;
            _dataManager.ExpCountChanged -= UpdateProfile;
            _multiplayerManager.ProfileUpdateEvent -= UpdateProfile;
        }

        private void UpdateProfile()
        {
            _profileView.SetCoins(_dataManager.CoinsCount.ToString());
            _profileView.SetLevel(_playerProfile.PlayerRatingLevel);
            _profileView.SetProgress(_playerProfile.PlayerExpProgress);
            _profileView.SetProfileName(_playerProfile.Name);
            // The avatar sprite is set through a callback, possibly after the other fields.
            _fileManager.LoadFirebaseImage(_playerProfile.AvatarUrl, _profileView.SetAvatar);
        }
    }
}
