/*
 * Opens the matchmaking search popup that sets the local player's avatar, coins, name and level
 * against the opponent's name, level and avatar carried by the open signal. A close signal closes
 * the view fetched by the last open, so an open must come before any close.
 */
using System;
using Crossword;
using Services;
using Signals;
using UI.Managers;
using Zenject;

public class SearchPopupController : IInitializable
{
    [Inject] private SignalBus _signalBus;
    [Inject] private PopupManager _popupManager;
    [Inject] private PlayerProfile _playerProfile;
    [Inject] private FileManager _fileManager;
    
    private SearchPopupView _popup;

    public void Initialize()
    {
        _signalBus.Subscribe<OpenSearchPopupSignal>(OpenPopup);
        _signalBus.Subscribe<CloseSearchPopupSignal>(ClosePopup);
    }
    public void OpenPopup(OpenSearchPopupSignal signal)
    {
        _popup = _popupManager.GetView<SearchPopupView>();
        // Each avatar is loaded by reference and handed to the view through the given setter as
        // the callback.
        _fileManager.LoadFirebaseImage(_playerProfile.AvatarUrl, _popup.SetPlayerAvatar);
        _fileManager.LoadFirebaseImage(signal.AvatarUrl, _popup.SetOtherPlayerAvatar);
        _popup.SetData(_playerProfile.Coins.ToString(), _playerProfile.Name, _playerProfile.Level.ToString());
        _popup.SetOtherPlayerData(signal.PlayerName, signal.PlayerLevel);
        _popup.ShowPopup(true);
    }

    public void ClosePopup()
    {
        _popup.Close();
    }
}
