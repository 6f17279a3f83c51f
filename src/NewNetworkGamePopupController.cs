/*
 * Shows the new network game popup whenever ShowNewNetworkGamePopupSignal fires and routes its
 * buttons. A random-player tap queues a bot match and closes the popup. A play-with-friends tap
 * fires ShareLinkWithFriendsSignal straight away, or first swaps to the play-with-buddies popup
 * while the profile's ShareLinkWithPopup flag is set. Closing the buddies popup reopens the first
 * popup, and sending from it stores the don't-show-again choice before sharing.
 */
using System;
using Crossword;
using Models;
using Services;
using Signals;
using UI.Managers;
using Zenject;

public class NewNetworkGamePopupController : IInitializable
{
    [Inject] private PopupManager _popupManager;
    [Inject] private PlayerProfile _playerProfile;
    [Inject] private SignalBus _signalBus;
    [Inject] private CommandManager _commandManager;
    [Inject] private MultiplayerManager _multiplayerManager;
    [Inject] private AnalyticsManager analyticsManager;

    private PlayWithBuddiesPopupView _playWithBuddiesPopupView;
    private NewNetworkGamePopupView _newNetworkGamePopup;

    public void Initialize()
    {
        // Zenject calls this through IInitializable, and until then the signal opens nothing.
        _signalBus.Subscribe<ShowNewNetworkGamePopupSignal>(OpenPopup);
    }

    public void OpenPopup()
    {
        // Each open fetches the view from PopupManager and adds the three handlers to it.
        _newNetworkGamePopup = _popupManager.GetView<NewNetworkGamePopupView>();
        _newNetworkGamePopup.CloseEvent += OnCloseEvent;
        _newNetworkGamePopup.RandomPlayerEvent += OnRandomPlayerEvent;
        _newNetworkGamePopup.PlayWithFriendsEvent += OnSendEvent;
        _newNetworkGamePopup.ShowPopup(true);
    }

    private void OnSendEvent()
    {
        analyticsManager.tap_wfriends();
        if (_playerProfile.ShareLinkWithPopup)
        {
            OpenPlayWithBuddiesPopup();
        }
        else
        {
            _signalBus.Fire<ShareLinkWithFriendsSignal>();
        }
    }

    private void OnCloseEvent()
    {
        _newNetworkGamePopup.Close();
    }

    private void OnRandomPlayerEvent()
    {
        analyticsManager.tap_random();
        // The bot request is wrapped in a Command under the "mainMenu" key instead of being
        // awaited here, so the popup closes without waiting for matchmaking.
        _commandManager.AddCommand(new Command(RequestGameWithBot), "mainMenu");
        _newNetworkGamePopup.Close();
    }

    private async System.Threading.Tasks.Task RequestGameWithBot()
    {
        await _multiplayerManager.PlayWithBot();
    }

    public void OpenPlayWithBuddiesPopup()
    {
        // Closing the first popup leaves only the buddies popup on screen;
        // OnClosePlayWithBuddiesEvent opens the first one again.
        OnCloseEvent();
        _playWithBuddiesPopupView = _popupManager.GetView<PlayWithBuddiesPopupView>();
        _playWithBuddiesPopupView.CloseEvent += OnClosePlayWithBuddiesEvent;
        _playWithBuddiesPopupView.SendEvent += OnSendEvent;

        _playWithBuddiesPopupView.ShowPopup(true);
    }


    private void OnClosePlayWithBuddiesEvent()
    {
        _playWithBuddiesPopupView.Close();
        OpenPopup();
    }

    /// <summary>
    /// SendEvent passes a bool, so it binds to this overload. A true dontShowAgaim sets
    /// ShareLinkWithPopup to false, and later friend taps then share at once without this popup.
    /// </summary>
    private void OnSendEvent(bool dontShowAgaim)
    {
        analyticsManager.tap_send();
        _playerProfile.ShareLinkWithPopup = !dontShowAgaim;
        _playWithBuddiesPopupView.Close();
        _signalBus.Fire<ShareLinkWithFriendsSignal>();
    }
}
