/*
 * Wires the shared end-of-level buttons to events and exposes setters that the controller calls to
 * fill in experience, rewards and the avatar. The buttons are hooked once in Awake, while the back
 * key is rebound on each ShowPopup. Subclasses add their own content and reach RematchEvent
 * through Rematch.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.View.Popups
{
    /// <summary>
    /// What the level-complete and duel-end popups share: their buttons and events, experience and
    /// rewards. EnabledEvent is raised when the popup is shown, after the controller has attached
    /// its handlers.
    /// </summary>
    public abstract class LevelEndPopupView : BasePopupView
    {
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _dictionaryButton;
        [SerializeField] private Button _shopButton;
        [SerializeField] private Button _backButton;

        [SerializeField] private Image _expBar;
        [SerializeField] protected TextMeshProUGUI _levelText;
        [SerializeField] private GameObject _levelUp;
        [SerializeField] private TextMeshProUGUI _expRewardText;
        [SerializeField] private TextMeshProUGUI _coinsText;
        [SerializeField] private TextMeshProUGUI _bonusWordsText;
        [SerializeField] private Image _avatarImage;

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscriber does not
        /// throw.
        /// </summary>
        public event Action NextLevelEvent = () => { };
        public event Action ShowDictionaryEvent = () => { };
        public event Action OpenShopEvent = () => { };
        public event Action RematchEvent = () => { };
        public event Action EnabledEvent = () => { };
        public event Action BackPressedEvent = () => { };

        /// <summary>
        /// Subclasses that override this must call base.Awake, or the shared buttons stay unwired.
        /// </summary>
        protected virtual void Awake()
        {
            _nextButton.onClick.AddListener(() => NextLevelEvent());
            _dictionaryButton.onClick.AddListener(() => ShowDictionaryEvent());
            _shopButton.onClick.AddListener(() => OpenShopEvent());
            // This goes through OnBackPressed, the same method ShowPopup assigns to OnEscape, so
            // the button and the back key both raise BackPressedEvent.
            _backButton.onClick.AddListener(OnBackPressed);
        }

        /// <summary>
        /// The back key does what the back button does.
        /// </summary>
        public override void ShowPopup(bool state = true)
        {
            // This is assigned on every call, hiding included, before the base popup changes its
            // state.
            OnEscape = OnBackPressed;
            base.ShowPopup(state);
            if (state)
            {
                // This is raised only when showing, after the base call, and never on hide.
                EnabledEvent();
            }
        }

        public void SetExp(float progress)
        {
            // Unity clamps Image.fillAmount to 0..1, so progress is expected as a fraction.
            _expBar.fillAmount = progress;
        }

        public void SetRewardsText(int exp, int coins, int bonusWords)
        {
            _expRewardText.text = exp.ToString();
            _coinsText.text = coins.ToString();
            _bonusWordsText.text = bonusWords.ToString();
        }

        public void SetPlayerAvatar(Sprite sprite)
        {
            _avatarImage.sprite = sprite;
        }

        public void AnimateChangeExp(bool levelUp, int newLevel, float progress)
        {
            // The level-up marker, level text and bar are all set in one step. _levelText is also
            // written by the subclasses' level setters, so the last call wins.
            _levelUp.SetActive(levelUp);
            _levelText.text = newLevel.ToString();
            _expBar.fillAmount = progress;
        }

        /// <summary>
        /// An event can only be raised inside its declaring class, so subclasses with a rematch
        /// button raise RematchEvent through this method.
        /// </summary>
        protected void Rematch()
        {
            RematchEvent();
        }

        private void OnBackPressed()
        {
            BackPressedEvent();
        }
    }
}
