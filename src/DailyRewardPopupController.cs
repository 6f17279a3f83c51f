/*
 * Shows a reward popup at most once per UTC day when an OpenDailyRewardPopupSignal arrives, and
 * pays coins on collect, or double after a rewarded video. The amount rolled in OpenDailyReward is
 * kept in a field that the later button handlers pay out.
 */
using System;
using Zenject;
using Crossword;
using Enums;
using UI.Managers;
using UI.View.Popups;

public class DailyRewardPopupController : IInitializable
{
    [Inject] private PopupManager _popupManager;
    [Inject] private PlayerProfile _playerProfile;
    [Inject] private SignalBus _signalBus;
    [Inject] private Services.DataManager _dataManager;
    [Inject] private AnalyticsManager analyticsManager;

    private DailyRewardPopupView _dailyView;

    private int reward;

    public void Initialize()
    {
        _signalBus.Subscribe<Signals.OpenDailyRewardPopupSignal>(OpenDailyReward);
    }

    public void OpenDailyReward()
    {
        // Only calendar dates in UTC are compared, so a second call on the same day returns at
        // once.
        if (_playerProfile.DailyDate.Date >= DateTime.UtcNow.Date)
        return;

        _playerProfile.DailyDate = DateTime.UtcNow;

        if (DateTime.UtcNow.Date == _playerProfile.FirstStartDate.Date.AddDays(1))
        {
            analyticsManager.session_2ndDay();
        }

        // A profile with zero sessions still has its day stamped but sees no popup.
        if(_playerProfile.SessionCount == 0)
        return;

        // Unity's integer Range leaves out the upper bound, giving 3 to 11 times 5: 15 to 55
        // coins, or 30 to 110 for premium.
        reward = UnityEngine.Random.Range(3, 12) * 5;
        if(_playerProfile.isPremium)
        {
            reward *= 2;
        }

        _dailyView = _popupManager.GetView<DailyRewardPopupView>();
        _dailyView.SetData(string.Format("+ {0}", reward));
        _dailyView.ChooseGiftEvent += OnChooseGiftEvent;
        _dailyView.CollectEvent += OnCollectEvent;
        _dailyView.X2Event += OnX2Event;
        _dailyView.ShowPopup(true);
    }

    private void OnChooseGiftEvent()
    {
    }

    private void OnCollectEvent()
    {
        _dataManager.AddCoins(AddCoinsType.Daily, reward);
        _playerProfile.TournamentWins++;
        _dailyView.Close();
    }

    private void OnX2Event()
    {
        if (_playerProfile.ADSEnabled && AppodealManager.Instance.IsExistReward())
        {
            // A finished video pays through RewardForAds; CloseAds only closes the popup.
            AppodealManager.Instance.ShowVideoIfAvailable(RewardForAds, CloseAds);
        }
    }

    private void CloseAds()
    {
        _dailyView.Close();
    }

    private void RewardForAds()
    {
        _playerProfile.TournamentWins++;
        _dataManager.AddCoins(AddCoinsType.Daily, reward * 2);
        _dailyView.Close();
    }
}
