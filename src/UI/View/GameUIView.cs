/*
 * Connects the game screen's Unity widgets to the controllers. Awake forwards each of the eleven
 * buttons' clicks to a matching C# event, and each event starts with an empty handler so it can be
 * raised with no subscriber. Every other method writes values the controllers pass in: counters as
 * text, booster panels through BoosterCountPanelView, the PvE or PvP header, the tutorial tooltip
 * and the offline panel. One object, _controlsBlocker, is shared by ShowPlayerUi,
 * BlockPlayerControls and SetLevelFinishedUiState, so whichever of them ran last decides whether
 * input is blocked.
 */
using System;
using Adapters;
using Crossword;
using Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.View
{
    /// <summary>
    /// The game screen: booster, menu and PvP buttons raise events; counters, headers, tooltips and
    /// panels are set by the controllers.
    /// </summary>
    public class GameUIView : MonoBehaviour
    {
        /// <summary>
        /// Awake relays each button's click to the event with the same stem, for example
        /// _hintButton to HintPressed.
        /// </summary>
        [SerializeField] private Button _hintButton;
        [SerializeField] private Button _hintMegaButton;
        [SerializeField] private Button _arrowButton;
        [SerializeField] private Button _shuffleButton;
        [SerializeField] private Button _mainMenuButton;
        [SerializeField] private Button _levelSelectorButton;
        [SerializeField] private Button _shopButton;
        [SerializeField] private Button _showPvpViewButton;
        [SerializeField] private Button _closePvpViewButton;
        [SerializeField] private Button _bonusWordsButton;
        [SerializeField] private Button _definitionsButton;

        /// <summary>
        /// Normal, target and mega booster panels; each Set...HintCount call passes its count,
        /// price and parameters straight to one of them.
        /// </summary>
        [SerializeField] private BoosterCountPanelView _normalHintPanel;
        [SerializeField] private BoosterCountPanelView _targetHintPanel;
        [SerializeField] private BoosterCountPanelView _megaHintPanel;

        [SerializeField] private TextMeshProUGUI _coinsText;
        [SerializeField] private TextMeshProUGUI _expText;
        [SerializeField] private TextMeshProUGUI _bonusWordsCountText;
        [SerializeField] private TextMeshProUGUI _pvpActiveGamesCountText;
        /// <summary>
        /// Badge wrapping _pvpActiveGamesCountText, shown only for a positive count.
        /// </summary>
        [SerializeField] private GameObject _pvpActiveGamesBadge;
        [SerializeField] private TextMeshProUGUI _levelNameText;

        /// <summary>
        /// General tooltip, toggled by ShowTooltip and hidden by SetLevelFinishedUiState;
        /// SetTooltipText sets its text separately.
        /// </summary>
        [SerializeField] private GameObject _tooltip;
        [SerializeField] private TextMeshProUGUI _tooltipText;
        /// <summary>
        /// Tutorial tooltip; ShowTutorialTooltip writes its text even when hiding it.
        /// </summary>
        [SerializeField] private GameObject _tutorialTooltip;
        [SerializeField] private TextMeshProUGUI _tutorialTooltipText;
        /// <summary>
        /// Exposed read-only through the TutorialFingerAnimator property; this class never drives
        /// it itself.
        /// </summary>
        [SerializeField] private TutorialFingerAnimator _tutorialFingerAnimator;

        [SerializeField] private GameObject _boostersPanel;
        /// <summary>
        /// Input blocker shared by three methods; while it is active, the player's controls are
        /// off.
        /// </summary>
        [SerializeField] private GameObject _controlsBlocker;
        [SerializeField] private GameObject _targetModeHighlight;
        [SerializeField] private GameObject _arrowBoosterAnimation;
        /// <summary>
        /// Its GameObject is the PvP games list that ShowPvpAdapter toggles.
        /// </summary>
        [SerializeField] private GameMultiplayerMenuAdapter _gamesAdapter;

        /// <summary>
        /// After ShowPveUi, exactly one of these two headers is active.
        /// </summary>
        [SerializeField] private GameObject _pveHeader;
        [SerializeField] private GameObject _pvpHeader;
        [SerializeField] private GameObject _pvpTurnIndicator;
        [SerializeField] private TextMeshProUGUI _playerNameText;
        [SerializeField] private TextMeshProUGUI _otherPlayerNameText;
        [SerializeField] private TextMeshProUGUI _playerScoreText;
        [SerializeField] private TextMeshProUGUI _otherPlayerScoreText;
        [SerializeField] private TextMeshProUGUI _otherPlayerLevelText;
        [SerializeField] private TextMeshProUGUI _wordsProgressText;
        [SerializeField] private Image _playerAvatar;
        [SerializeField] private Image _otherPlayerAvatar;

        /// <summary>
        /// Inline offline panel: ShowNoInternetView fills and opens it, and CloseNoInternetView
        /// only hides it.
        /// </summary>
        [SerializeField] private GameObject _noInternetView;
        [SerializeField] private TextMeshProUGUI _noInternetTitle;
        [SerializeField] private TextMeshProUGUI _noInternetDescription;

        public event Action HintPressed = () => { };
        public event Action HintMegaPressed = () => { };
        public event Action ArrowPressed = () => { };
        public event Action ShufflePressed = () => { };
        public event Action MainMenuPressed = () => { };
        public event Action LevelSelectorPressed = () => { };
        public event Action ShopButtonPressed = () => { };
        public event Action ShowPvpViewButtonPressed = () => { };
        public event Action ClosePvpViewButtonPressed = () => { };
        public event Action BonusWordsPressed = () => { };
        public event Action DefinitionsPressed = () => { };

        /// <summary>
        /// Exposes the bonus-words button's Transform; the property below does the same for the
        /// shop button, under the coins name.
        /// </summary>
        public Transform GetBonusWordsButtonTransform => _bonusWordsButton.transform;

        public Transform GetCoinsButtonTransfom => _shopButton.transform;

        public TutorialFingerAnimator TutorialFingerAnimator => _tutorialFingerAnimator;

        /// <summary>
        /// Listeners are added once here and never removed; each lambda reads its event when
        /// clicked, so handlers subscribed later still run.
        /// </summary>
        private void Awake()
        {
            _hintButton.onClick.AddListener(() => HintPressed());
            _hintMegaButton.onClick.AddListener(() => HintMegaPressed());
            _arrowButton.onClick.AddListener(() => ArrowPressed());
            _shuffleButton.onClick.AddListener(() => ShufflePressed());
            _mainMenuButton.onClick.AddListener(() => MainMenuPressed());
            _levelSelectorButton.onClick.AddListener(() => LevelSelectorPressed());
            _shopButton.onClick.AddListener(() => ShopButtonPressed());
            _showPvpViewButton.onClick.AddListener(() => ShowPvpViewButtonPressed());
            _closePvpViewButton.onClick.AddListener(() => ClosePvpViewButtonPressed());
            _bonusWordsButton.onClick.AddListener(() => BonusWordsPressed());
            _definitionsButton.onClick.AddListener(() => DefinitionsPressed());
        }

        /// <summary>
        /// Writes the plain int.ToString form, so 1500 appears as 1500 with no separators.
        /// </summary>
        public void SetCoinsCount(int coins, bool immediate = false)
        {
            _coinsText.text = coins.ToString();
        }

        public void SetExpCount(int exp)
        {
            _expText.text = exp.ToString();
        }

        public void SetBonusWordsCount(int count)
        {
            _bonusWordsCountText.text = count.ToString();
        }

        /// <summary>
        /// The three booster setters differ only in their target panel; count, price and parameters
        /// pass through unchanged.
        /// </summary>
        public void SetNormalHintCount(int count, int price, GameParameters parameters)
        {
            _normalHintPanel.UpdateBoosterCount(count, price, parameters);
        }

        public void SetTargetHintCount(int count, int price, GameParameters parameters)
        {
            _targetHintPanel.UpdateBoosterCount(count, price, parameters);
        }

        public void SetMegaHintCount(int count, int price, GameParameters parameters)
        {
            _megaHintPanel.UpdateBoosterCount(count, price, parameters);
        }

        /// <summary>
        /// The badge shows the number of games waiting for the player's move and hides at zero.
        /// </summary>
        public void SetPvpActiveGamesCount(int count)
        {
            // With count 3 the badge shows 3; with 0 the text is still written but the badge
            // hides, and a negative count hides it too.
            _pvpActiveGamesCountText.text = count.ToString();
            _pvpActiveGamesBadge.SetActive(count > 0);
        }

        public void ShowPvpAdapter(bool show, bool immediate = false)
        {
            // Shows or hides the PvP games list at once by setting its GameObject active.
            _gamesAdapter.gameObject.SetActive(show);
        }

        public void SetTooltipText(string text)
        {
            // Changes only the text and leaves visibility to ShowTooltip, so the two may be called
            // in either order.
            _tooltipText.text = text;
        }

        public void ShowTooltip(bool show)
        {
            _tooltip.SetActive(show);
        }

        /// <summary>
        /// Controls are blocked while it is not the player's turn.
        /// </summary>
        public void ShowPlayerUi(bool playerTurn)
        {
            // The blocker takes the inverse of playerTurn: false activates it, and true clears it,
            // undoing BlockPlayerControls or SetLevelFinishedUiState.
            _controlsBlocker.SetActive(!playerTurn);
        }

        public void SetTargetMode(bool state)
        {
            _targetModeHighlight.SetActive(state);
        }

        public void AnimateArrowBooster(bool state)
        {
            _arrowBoosterAnimation.SetActive(state);
        }

        /// <summary>
        /// Blocks input without touching the tooltip; a later ShowPlayerUi(true) lifts the block.
        /// </summary>
        public void BlockPlayerControls()
        {
            _controlsBlocker.SetActive(true);
        }

        public void SetLevelFinishedUiState()
        {
            // Blocks input and hides the general tooltip, but leaves the tutorial tooltip and the
            // offline panel as they are.
            _controlsBlocker.SetActive(true);
            _tooltip.SetActive(false);
        }

        /// <summary>
        /// PvE shows the level title header, PvP the two players' header.
        /// </summary>
        public void ShowPveUi(bool pve)
        {
            _pveHeader.SetActive(pve);
            _pvpHeader.SetActive(!pve);
        }

        public void SetLevelName(string title)
        {
            _levelNameText.text = title;
        }

        public void SetPvpTurnActive()
        {
            // Turns the turn indicator on; SetPvpTurnFinished below turns it off, and no other
            // state is kept.
            _pvpTurnIndicator.SetActive(true);
        }

        public void SetPvpTurnFinished()
        {
            _pvpTurnIndicator.SetActive(false);
        }

        public void UpdateWithGameStatus(ActiveGameModel game, PlayerProfile profile)
        {
            // The player's name comes from the local profile; every opponent value and both scores
            // come from the game model.
            _playerNameText.text = profile.Name;
            _otherPlayerNameText.text = game.OtherPlayerName;
            _playerScoreText.text = game.PlayerScore.ToString();
            _otherPlayerScoreText.text = game.OtherPlayerScore.ToString();
            _otherPlayerLevelText.text = game.OtherPlayerLevel.ToString();
            // With 4 of 10 crossword words answered, this shows "4/10".
            _wordsProgressText.text = $"{game.CrosswordWordsAnsweredCount}/{game.CrosswordWordCount}";
        }

        public void SetPlayerAvatar(Sprite sprite)
        {
            _playerAvatar.sprite = sprite;
        }

        public void SetOtherPlayerAvatar(Sprite sprite)
        {
            _otherPlayerAvatar.sprite = sprite;
        }

        /// <summary>
        /// onShown runs once the tooltip is on screen; hiding calls nothing.
        /// </summary>
        public void ShowTutorialTooltip(bool show, string text, Action onShown)
        {
            // The text is written before visibility, and onShown runs synchronously right after
            // activation, within this same call.
            _tutorialTooltipText.text = text;
            _tutorialTooltip.SetActive(show);
            if (show)
            {
                onShown?.Invoke();
            }
        }

        /// <summary>
        /// The tutorial has no boosters and no PvP panel.
        /// </summary>
        public void ShowTutorialLayout()
        {
            // Hides only the boosters panel and the show-PvP button; nothing in this class shows
            // them again.
            _boostersPanel.SetActive(false);
            _showPvpViewButton.gameObject.SetActive(false);
        }

        public void ShowNoInternetView(string title, string description)
        {
            // Texts are filled first, then the panel is activated; closing only hides it, leaving
            // the texts in place.
            _noInternetTitle.text = title;
            _noInternetDescription.text = description;
            _noInternetView.SetActive(true);
        }

        public void CloseNoInternetView()
        {
            _noInternetView.SetActive(false);
        }
    }
}
