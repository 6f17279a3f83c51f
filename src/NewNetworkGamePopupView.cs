/*
 * Passes on the three buttons of the online-match popup as close, random-opponent and
 * play-with-friends events, with the listeners attached once in Awake.
 */
using System;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online-match chooser: a random opponent, or an invite to friends.
/// </summary>
public class NewNetworkGamePopupView : BasePopupView
{
    [SerializeField] private Button _closeButton;
    [SerializeField] private Button _randomPlayerButton;
    [SerializeField] private Button _playWithFriendsButton;

    /// <summary>
    /// The empty default handlers let a click raise an event that nobody has subscribed to.
    /// </summary>
    public event Action CloseEvent = () => { };
    public event Action RandomPlayerEvent = () => { };
    public event Action PlayWithFriendsEvent = () => { };

    private void Awake()
    {
        _closeButton.onClick.AddListener(() => CloseEvent());
        _randomPlayerButton.onClick.AddListener(() => RandomPlayerEvent());
        _playWithFriendsButton.onClick.AddListener(() => PlayWithFriendsEvent());
    }
}
