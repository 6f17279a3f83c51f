/*
 * Opens a congratulation popup whenever a HoorayPopupSignal arrives. Initialize subscribes
 * OpenPopup to the signal bus. OpenPopup logs an analytics event, finds the world that holds the
 * player's current level, and writes that world's Id into the localized text. It then shows the
 * view, and both its Ok and Close buttons lead to closing it.
 */
using System;
using Crossword;
using Models;
using Signals;
using UI.Managers;
using Zenject;

public class HoorayPopupController: IInitializable
{
    [Inject] private SignalBus _signalBus;
    [Inject] private PopupManager _popupManager;
    [Inject] protected ProgressModel _progressModel;
    [Inject] protected PlayerProfile _playerProfile;
    [Inject] private AnalyticsManager analyticsManager;
    
    private HoorayPopupView _popup;
    
    public void Initialize()
    {
        _signalBus.Subscribe<HoorayPopupSignal>(OpenPopup);
    }

    public void OpenPopup()
    {
        analyticsManager.chapter_screen_open();
        // The world is looked up from the current level each time the popup opens, so the text
        // follows the player's progress.
        var worldId = _progressModel.WorldWithLevelIndex(_playerProfile.CurrentLevel).Id;
        _popup = _popupManager.GetView<HoorayPopupView>();
        _popup.SetWorldData(string.Format(I2.Loc.LocalizationManager.GetTranslation("main_screen_story_world"), worldId));
        // The view comes back while it is on top, so its handlers are removed before they are
        // added again.
        _popup.OkClickEvent -= OnCloseEvent;
        _popup.CloseClickEvent -= OnCloseEvent;
        _popup.OkClickEvent += OnCloseEvent;
        _popup.CloseClickEvent += OnCloseEvent;
        _popup.ShowPopup(true);
    }
    private void OnCloseEvent()
    {
        // Closes the view fetched by the most recent OpenPopup call.
        _popup.Close();
    }
}
