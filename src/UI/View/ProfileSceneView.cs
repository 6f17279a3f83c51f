/*
 * Turns the profile scene's input into events for a controller. Awake maps each plain button to a
 * parameterless event, each settings toggle to an event carrying its new state, and the end of
 * name editing to an event carrying the entered text. In the other direction, the controller
 * pushes the profile, avatar, restore caption and ads visibility through the setters, which only
 * write to the UI elements.
 */
using System;
using Crossword;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.View
{
    /// <summary>
    /// The profile and options scene: player data, the four settings toggles, the name field and
    /// the support, legal, shop, restore and dictionary buttons.
    /// </summary>
    public class ProfileSceneView : MonoBehaviour
    {
        [SerializeField] private Button _backButton;
        [SerializeField] private Button _supportButton;
        [SerializeField] private Button _privacyButton;
        [SerializeField] private Button _eulaButton;
        [SerializeField] private Button _shopButton;
        [SerializeField] private Button _restorePurchasesButton;
        [SerializeField] private Button _editButton;
        [SerializeField] private Button _avatarButton;
        [SerializeField] private Button _dictionaryButton;

        [SerializeField] private ToggleButton _musicToggle;
        [SerializeField] private ToggleButton _soundToggle;
        [SerializeField] private ToggleButton _vibrationToggle;
        [SerializeField] private ToggleButton _notificationToggle;

        [SerializeField] private TMP_InputField _nameInput;
        [SerializeField] private TextMeshProUGUI _levelText;
        [SerializeField] private TextMeshProUGUI _restoreText;
        [SerializeField] private Image _avatarImage;
        [SerializeField] private GameObject _adsObject;

        /// <summary>
        /// Each event starts with an empty delegate, so a tap with no subscriber does not throw.
        /// </summary>
        public event Action BackButtonTapEvent = () => { };
        public event Action SupportButtonTapEvent = () => { };
        public event Action PrivacyButtonTapEvent = () => { };
        public event Action EulaButtonTapEvent = () => { };
        public event Action ShopButtonTapEvent = () => { };
        public event Action RestorePurchasesButtonTapEvent = () => { };
        public event Action EditButtonTapEvent = () => { };
        public event Action AvatarTapEvent = () => { };
        public event Action DictionaryButtonTapEvent = () => { };

        /// <summary>
        /// The sender is this view, and the bool is the toggle's state after it has flipped.
        /// </summary>
        public event EventHandler<bool> MusicButtonTapEvent = (sender, b) => { };
        public event EventHandler<bool> SoundButtonTapEvent = (sender, b) => { };
        public event EventHandler<bool> VibrationButtonTapEvent = (sender, b) => { };
        public event EventHandler<bool> NotificationButtonTapEvent = (sender, b) => { };

        public event Action<string> EditFinishedEvent = s => { };

        private void Awake()
        {
            _backButton.onClick.AddListener(() => BackButtonTapEvent());
            _supportButton.onClick.AddListener(() => SupportButtonTapEvent());
            _privacyButton.onClick.AddListener(() => PrivacyButtonTapEvent());
            _eulaButton.onClick.AddListener(() => EulaButtonTapEvent());
            _shopButton.onClick.AddListener(() => ShopButtonTapEvent());
            _restorePurchasesButton.onClick.AddListener(() => RestorePurchasesButtonTapEvent());
            _editButton.onClick.AddListener(() => EditButtonTapEvent());
            _avatarButton.onClick.AddListener(() => AvatarTapEvent());
            _dictionaryButton.onClick.AddListener(() => DictionaryButtonTapEvent());

            // Each toggle flips its own state, then reports the new one.
            _musicToggle.onClick.AddListener(() =>
            {
                // ChangeState must run before State is read; in the other order the event would
                // report the state from before the tap.
                _musicToggle.ChangeState();
                MusicButtonTapEvent(this, _musicToggle.State);
            });
            _soundToggle.onClick.AddListener(() =>
            {
                _soundToggle.ChangeState();
                SoundButtonTapEvent(this, _soundToggle.State);
            });
            _vibrationToggle.onClick.AddListener(() =>
            {
                _vibrationToggle.ChangeState();
                VibrationButtonTapEvent(this, _vibrationToggle.State);
            });
            _notificationToggle.onClick.AddListener(() =>
            {
                _notificationToggle.ChangeState();
                NotificationButtonTapEvent(this, _notificationToggle.State);
            });

            // TMP_InputField raises onEndEdit when editing is submitted or the field loses focus,
            // passing the field's current text.
            _nameInput.onEndEdit.AddListener(s => EditFinishedEvent(s));
        }

        public void SetRestoreText(string text)
        {
            _restoreText.text = text;
        }

        /// <summary>
        /// The whole ads object is shown or hidden.
        /// </summary>
        public void EnableAds(bool adsEnabled)
        {
            _adsObject.SetActive(adsEnabled);
        }

        public void SetPlayerName(string playerName)
        {
            // Setting text from code does not end an edit, so this does not raise
            // EditFinishedEvent.
            _nameInput.text = playerName;
        }

        public void SetProfileData(PlayerProfile profile)
        {
            // This copies the name and level, and sets the four toggles through InitState rather
            // than ChangeState, so no tap events are raised from here.
            _nameInput.text = profile.Name;
            _levelText.text = profile.Level.ToString();
            _musicToggle.InitState(profile.MusicEnabled);
            _soundToggle.InitState(profile.SoundsEnabled);
            _vibrationToggle.InitState(profile.VibrationsEnabled);
            _notificationToggle.InitState(profile.NotificationsEnabled);
        }

        public void SetAvatarSprite(Sprite sprite)
        {
            _avatarImage.sprite = sprite;
        }
    }
}
