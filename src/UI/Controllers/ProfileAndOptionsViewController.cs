/*
 * Drives the profile-and-options scene: Initialize subscribes to the injected ProfileSceneView's
 * tap and edit events and sends each one to the player profile, the store, the app scene manager,
 * the signal bus or an external URL or mail. The player profile is the shared state. Toggle and
 * name handlers write into it, and InitView reads it back into the view at start and whenever the
 * multiplayer manager raises ProfileUpdateEvent. OnSceneDestroy undoes Initialize: it recycles
 * pooled prefabs, pushes the profile to the server and removes each handler that Initialize added.
 */
using System;
using CALNELIA.Prefab.Manager;
using UI.Managers;
using UI.View;
using UnityEngine;
using Zenject;

namespace UI.Controllers
{
    public class ProfileAndOptionsViewController : IInitializable, IDisposable, Interfaces.IBaseSceneController
    {
        [Inject] private ProfileSceneView _profileSceneView;
        [Inject] private Crossword.PlayerProfile _playerProfile;
        [Inject] private SignalBus _signalBus;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private Services.FileManager _fileManager;
        [Inject] private Crossword.MultiplayerManager _multiplayerManager;
        [Inject] private GameParamsScriptableObject _gameParamsScriptableObject;
        [Inject] private Purchasing.StoreManager _storeManager;
        [Inject] private IngameDebugConsole.DebugLogPopup _debugLogPopup;

        /// <summary>
        /// Counts avatar taps for the controller's lifetime; nothing in this class resets it, so
        /// taps keep adding up.
        /// </summary>
        private int _debugModeTapsCounter;
        public int GetSceneId => (int) Enums.ProjectScenes.Profile;
        public void Initialize()
        {
            _profileSceneView.BackButtonTapEvent += ProfileSceneViewOnBackButtonTapEvent;
            _profileSceneView.MusicButtonTapEvent += ProfileSceneViewOnMusicButtonTapEvent;
            _profileSceneView.SoundButtonTapEvent += ProfileSceneViewOnSoundButtonTapEvent;
            _profileSceneView.VibrationButtonTapEvent += ProfileSceneViewOnVibrationButtonTapEvent;
            _profileSceneView.NotificationButtonTapEvent += ProfileSceneViewOnNotificationButtonTapEvent;
            _profileSceneView.SupportButtonTapEvent += ProfileSceneViewOnSupportButtonTapEvent;
            _profileSceneView.PrivacyButtonTapEvent += ProfileSceneViewOnPrivacyButtonTapEvent;
            _profileSceneView.EulaButtonTapEvent += ProfileSceneViewOnEulaButtonTapEvent;
            _profileSceneView.ShopButtonTapEvent += ProfileSceneViewOnShopButtonTapEvent;
            _profileSceneView.RestorePurchasesButtonTapEvent += ProfileSceneViewOnRestorePurchasesButtonTapEvent;
            _profileSceneView.EditFinishedEvent += ProfileSceneViewOnEditFinishedEvent;
            _profileSceneView.EditButtonTapEvent += ProfileSceneViewOnEditButtonTapEvent;
            _profileSceneView.AvatarTapEvent += ProfileSceneViewOnAvatarTapEvent;

            // InitView is hooked here so that a profile refreshed by the multiplayer manager
            // redraws the view; OnSceneDestroy removes the hook.
            _multiplayerManager.ProfileUpdateEvent += InitView;
            _profileSceneView.SetRestoreText(I2.Loc.LocalizationManager.GetTranslation("restore"));

            // Ads visibility is read once here; InitView does not refresh it.
            _profileSceneView.EnableAds(_playerProfile.ADSEnabled);
            // Fills the view before any update event arrives.
            InitView();
        }

        private void ProfileSceneViewOnAvatarTapEvent()
        {
            _debugModeTapsCounter++;

            // The test is strictly greater than 20, so the debug log popup opens on the 21st tap
            // and again on every tap after it.
            if (_debugModeTapsCounter > 20)
            {
                _debugLogPopup.Show();
            }
        }

        private void ProfileSceneViewOnEditButtonTapEvent()
        {
        }

        private void ProfileSceneViewOnRestorePurchasesButtonTapEvent()
        {
            _storeManager.RestoreTransactions();
        }

        private void ProfileSceneViewOnPrivacyButtonTapEvent()
        {
            Application.OpenURL(_gameParamsScriptableObject.GameParameters.PrivacyUrl);
        }

        private void ProfileSceneViewOnEulaButtonTapEvent()
        {
            Application.OpenURL(_gameParamsScriptableObject.GameParameters.PolicyUrl);
        }

        private void ProfileSceneViewOnSupportButtonTapEvent()
        {
            ToolsExtensions.SendEmail(_gameParamsScriptableObject.GameParameters.SupportMail, _gameParamsScriptableObject.GameParameters.SupportMailTitle, string.Empty);
        }

        private void ProfileSceneViewOnEditFinishedEvent(string newName)
        {
            // An empty name, or one equal to the current name, is rejected by writing the stored
            // name back into the view, which replaces whatever the edit field now shows. Example:
            // with stored name "Ann" and input "", the field shows "Ann" again.
            if (string.IsNullOrEmpty(newName) || newName == _playerProfile.Name)
            {
                _profileSceneView.SetPlayerName(_playerProfile.Name);
                return;
            }

            // Only the local profile changes here; UpdateServerProfile sends it to the server when
            // the scene is destroyed.
            _playerProfile.Name = newName;
        }

        /// <summary>
        /// async void so that the synchronous OnSceneDestroy can start it; the caller does not wait
        /// for the server call to finish.
        /// </summary>
        private async void UpdateServerProfile()
        {
            await _multiplayerManager.UpdateProfile();
        }

        private void ProfileSceneViewOnShopButtonTapEvent()
        {
            // Opens the shop through a signal tagged with the profile screen id, so listeners know
            // which screen asked for it.
            _signalBus.Fire(new Signals.ShowShopPopupSignal() {sceneId = ScreenId.profile});
        }

        /// <summary>
        /// The bool from the view is the new toggle state and is stored as is; the vibration, sound
        /// and music handlers below follow the same pattern.
        /// </summary>
        private void ProfileSceneViewOnNotificationButtonTapEvent(object sender, bool e)
        {
            _playerProfile.NotificationsEnabled = e;
        }

        private void ProfileSceneViewOnVibrationButtonTapEvent(object sender, bool e)
        {
            _playerProfile.VibrationsEnabled = e;
        }

        private void ProfileSceneViewOnSoundButtonTapEvent(object sender, bool e)
        {
            _playerProfile.SoundsEnabled = e;
        }

        private void ProfileSceneViewOnMusicButtonTapEvent(object sender, bool e)
        {
            _playerProfile.MusicEnabled = e;
        }

        private async void ProfileSceneViewOnBackButtonTapEvent()
        {
            await _appSceneManager.DestroyScene();
        }

        private void InitView()
        {
            _profileSceneView.SetProfileData(_playerProfile);
            // The avatar arrives through a callback, so the sprite may be set after InitView
            // returns.
            _fileManager.LoadFirebaseImage(_playerProfile.AvatarUrl, _profileSceneView.SetAvatarSprite);
        }

        public void Dispose()
        {
        }

        #region Base Scene Controller

        public void OnSceneCreate()
        {
            Debug.Log("Profile scene create");
        }

        public void OnSceneOpen()
        {
            Debug.Log("Profile scene open");
        }

        public void OnSceneDestroy()
        {
            // Returns pooled prefabs to the PrefabManager singleton before the scene goes away.
            PrefabManager.Instance.RecycleAll();
            
            // Started without awaiting, so the handlers below are removed while the profile upload
            // may still be running.
            UpdateServerProfile();
            _profileSceneView.BackButtonTapEvent -= ProfileSceneViewOnBackButtonTapEvent;
            _profileSceneView.MusicButtonTapEvent -= ProfileSceneViewOnMusicButtonTapEvent;
            _profileSceneView.SoundButtonTapEvent -= ProfileSceneViewOnSoundButtonTapEvent;
            _profileSceneView.VibrationButtonTapEvent -= ProfileSceneViewOnVibrationButtonTapEvent;
            _profileSceneView.NotificationButtonTapEvent -= ProfileSceneViewOnNotificationButtonTapEvent;
            _profileSceneView.SupportButtonTapEvent -= ProfileSceneViewOnSupportButtonTapEvent;
            _profileSceneView.PrivacyButtonTapEvent -= ProfileSceneViewOnPrivacyButtonTapEvent;
            _profileSceneView.EulaButtonTapEvent -= ProfileSceneViewOnEulaButtonTapEvent;
            _profileSceneView.ShopButtonTapEvent -= ProfileSceneViewOnShopButtonTapEvent;
            _profileSceneView.RestorePurchasesButtonTapEvent -= ProfileSceneViewOnRestorePurchasesButtonTapEvent;
            _profileSceneView.EditFinishedEvent -= ProfileSceneViewOnEditFinishedEvent;
            _profileSceneView.EditButtonTapEvent -= ProfileSceneViewOnEditButtonTapEvent;
            _profileSceneView.AvatarTapEvent -= ProfileSceneViewOnAvatarTapEvent;

            // Mirrors the subscription in Initialize, so that later profile updates no longer call
            // InitView on this scene's view.
            _multiplayerManager.ProfileUpdateEvent -= InitView;
            
            Debug.Log("Profile scene destroy");
        }

        #endregion
    }
}
