/*
 * Queues notification signals and shows them one at a time as a banner, only while the Game scene
 * is current and no other popup is open. Each signal is appended to a queue; OpenPopup takes the
 * oldest, marks the banner busy and fills it with the opponent's avatar and localized title.
 * Closing waits two seconds, clears the busy flag and tries the next queued signal. Tapping the
 * banner loads that signal's online game, and a clear signal empties the queue without touching a
 * banner already shown.
 */
using System;
using System.Collections.Generic;
using Crossword;
using Enums;
using I2.Loc;
using JetBrains.Annotations;
using Models;
using Services;
using Signals;
using UI.Managers;
using UnityEngine;
using Zenject;

public class NotificationPopupController : IInitializable
{
    [Inject] private NotificationPopupView _popup;
    [Inject] private FileManager _fileManager;
    [Inject] private SignalBus _signalBus;
    [Inject] private MultiplayerManager _multiplayerManager;
    [Inject] private PopupManager _popupManager;
    [Inject] private AppSceneManager _appSceneManager;
    
    private List<OpenNotificationPopupSignal> _signals;
    private OpenNotificationPopupSignal _currentSignal;
    /// <summary>
    /// True when no banner is showing; false from OpenPopup until two seconds after the banner
    /// closes.
    /// </summary>
    private bool IsNotificationReady = true;
    
    public void Initialize()
    {
        _signals = new List<OpenNotificationPopupSignal>();
        _signalBus.Subscribe<OpenNotificationPopupSignal>(ProcessingSignal);
        _signalBus.Subscribe<ClearNotificationPopupSignal>(ClearSignals);
        _popup.CloseEvent += CloseNotification;
        _popup.ClickEvent += ClickNotification;
    }

    private async void ClickNotification()
    {
        var model = _currentSignal.gameModel;
        // Only a PvP board switches games in place; a solo level is left first, as the game
        // screen's list does.
        if (!_multiplayerManager.IsOnlineGameOpen)
            await _appSceneManager.DestroyScene();
        await _multiplayerManager.LoadOnlineGameCommand(model);
    }

    private void ProcessingSignal(OpenNotificationPopupSignal signal)
    {
        _signals.Add(signal);
        // OpenPopup repeats the readiness check, so while a banner is busy the signal simply waits
        // in the queue until CloseNotification retries it.
        if (!_popup.IsOpen || IsNotificationReady)
        {
            OpenPopup();
        }
    }

    public void OpenPopup()
    {
        if (!IsNotificationReady || _popupManager.IsPopupOpened
            || _appSceneManager.GetCurrentSceneType() != ProjectScenes.Game)
            return;
        if (_signals.Count == 0)
            return;
        // Oldest first: the queue is served in arrival order.
        _currentSignal = _signals[0];
        IsNotificationReady = false;
        _signals.Remove(_currentSignal);
        _fileManager.LoadFirebaseImage(_currentSignal.gameModel?.OtherPlayerAvatar,
            _popup.SetImage);
        _popup.SetData(string.Format(LocalizationManager.GetTranslation("banner_title"),
            _currentSignal.gameModel?.OtherPlayerName),LocalizationManager.GetTranslation("banner_body"));
        _popup.ShowPopup();
    }

    [UsedImplicitly]
    public async void CloseNotification()
    {
        // During this two-second wait the flag stays false, so new signals only queue up.
        await System.Threading.Tasks.Task.Delay(2000);
        IsNotificationReady = true;
        OpenPopup();
    }

    private void ClearSignals()
    {
        _signals.Clear();
    }
}
