/*
 * Lists the player's online games where it is their turn, leaving out the game currently open,
 * latest timestamp first. These are followed by a new-game row and, only when a current online
 * game exists, a PvE row. The list rebuilds on each GamesListUpdateEvent; the subscription starts
 * in Start and ends in OnDestroy. Each row's button is rebound whenever the row is updated, and
 * its action depends on the row type. Opponent avatars load asynchronously and are applied only if
 * the row still shows the same game.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Crossword;
using Enums;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util;
using Models;
using Services;
using UI.Managers;
using UnityEngine.UI;
using UnityEngine;
using Zenject;

namespace Adapters
{
    public class GameMultiplayerMenuAdapter : SRIA<OnlineGameParams, OnlineGameViewHolder>
    {
        [Inject] private MultiplayerManager _multiplayerManager;
        [Inject] private FileManager _fileManager;
        [Inject] private AppSceneManager _sceneManager;
        [Inject] private PopupManager _popupManager;
        [Inject] private CommandManager _commandManager;
        [Inject] private SignalBus _signalBus;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private AnalyticsManager analyticsManager;

        [Inject] private InternetManager _internetManager;
        

        protected override void Start()
        {
            // The matching unsubscribe in OnDestroy stops the manager from calling Initialize on a
            // destroyed adapter.
            _multiplayerManager.GamesListUpdateEvent += Initialize;

            base.Start();

            Initialize();
        }

        protected override void OnDestroy()
        {
            _multiplayerManager.GamesListUpdateEvent -= Initialize;
        }

        public void Initialize()
        {
            // A null game list leaves the current rows untouched. An empty list still produces the
            // new-game row.
            if (_multiplayerManager.ActiveGames == null)
                return;

            _Params.Data.Clear();
            string currentGameId = _multiplayerManager.GetCurrentOnlineGame()?.GameId;
            // When no game is open, currentGameId is null, so the filter compares each GameId
            // against null.
            var playerTurnGames = _multiplayerManager.ActiveGames.FindAll(p => p.IsPlayerTurn && p.GameId != currentGameId);
            // Every entry here already has IsPlayerTurn set, so the order comes down to Timestamp,
            // largest first. Example: stamps 5, 9, 7 become 9, 7, 5.
            var yourMoveGames = playerTurnGames.OrderBy(p => !p.IsPlayerTurn)
                                                          .ThenByDescending(p=>p.Timestamp).ToList();
           
            yourMoveGames.ForEach(p =>
            {
                _Params.Data.Add(p);
            });

            // These marker rows carry only a list type. UpdateViewsHolder picks their button
            // behaviour from that type.
            _Params.Data.Add(new ActiveGameModel
            {
                OnlineGameListType = OnlineGameListType.NewGame
            });
            if (_multiplayerManager.GetCurrentOnlineGame()!=null)
                _Params.Data.Add(new ActiveGameModel
                {
                    OnlineGameListType = OnlineGameListType.Pve
                });


            ResetItems(_Params.Data.Count);
        } 
        
        protected override OnlineGameViewHolder CreateViewsHolder(int itemIndex)
        {
            OnlineGameViewHolder instance = new OnlineGameViewHolder();
            instance.Init(_Params.itemPrefab, itemIndex);
            return instance;
        }

        /// <summary>
        /// Awaits the scene teardown before asking for the bot game, so the two steps run one after
        /// the other.
        /// </summary>
        private async Task RequestGameWithBot()
        {
            await _appSceneManager.DestroyScene();

            await _multiplayerManager.PlayWithBot();
        }

        protected override void UpdateViewsHolder(OnlineGameViewHolder newOrRecycled)
        {
            ActiveGameModel model = _Params.Data[newOrRecycled.ItemIndex];
            // A recycled row may still hold the previous item's handler. Clearing it first means
            // each click runs exactly one action.
            newOrRecycled.OpenGameButton.onClick.RemoveAllListeners();
            newOrRecycled.SetState(model, _playerProfile);

            if (model.OnlineGameListType == OnlineGameListType.NewGame)
            {
                newOrRecycled.OpenGameButton.onClick.AddListener(() =>
                {
                    // When the connection check fails, the click does nothing. Otherwise the bot
                    // request is queued as a command under "mainMenu".
                    if (_internetManager.CheckInternetConnection())
                        _commandManager.AddCommand(new Command(RequestGameWithBot), "mainMenu");
                });
            }
            else if (model.OnlineGameListType == OnlineGameListType.Pve)
            {
                newOrRecycled.OpenGameButton.onClick.AddListener(async () =>
                {
                    // All steps run inside the fade-in callback. The online game is closed and the
                    // PvE start is logged before the Game scene loads, and the fade-out comes
                    // last.
                    _popupManager.FadeIn(async () =>
                    {
                        await _sceneManager.DestroyScene();

                        _multiplayerManager.CloseGame();
                        analyticsManager.PveLevelStart(ScreenId.game_screen);
                        await _appSceneManager.LoadScene(Enums.ProjectScenes.Game);
                        _popupManager.FadeOut();
                    });
                });
            }
            else
            {
                newOrRecycled.OpenGameButton.onClick.AddListener(async () =>
                {
                    if (_internetManager.CheckInternetConnection())
                    {
                        // When IsOnlineGameOpen is set the game opens in place; otherwise the
                        // scene is torn down first and the game is loaded by command.
                        if (_multiplayerManager.IsOnlineGameOpen)
                        {
                            // Opens the chosen game directly. The other branch destroys the
                            // current scene and then loads the game through LoadOnlineGameCommand.
                            _popupManager.FadeIn(async () =>
                            {
                                await _multiplayerManager.OpenOnlineGameAsync(model);

                                _popupManager.FadeOut();
                            });
                        }
                        else
                        {
                            _popupManager.FadeIn(async () =>
                            {
                                await _sceneManager.DestroyScene();

                                await _multiplayerManager.LoadOnlineGameCommand(model);

                                _popupManager.FadeOut();
                            });
                        }
                    }
                });

                // Hidden until the new sprite arrives, so a recycled row does not show the
                // previous opponent's picture.
                newOrRecycled.AvatarImage.gameObject.SetActive(false);
                _fileManager.LoadFirebaseImage(model.OtherPlayerAvatar, sprite =>
                {
                    // The load can finish after the row has been rebound to another game.
                    // Comparing the row's current model GameId with the captured one drops stale
                    // sprites.
                    if (newOrRecycled.Model.GameId == model.GameId)
                    {
                        newOrRecycled.AvatarImage.sprite = sprite;
                        newOrRecycled.AvatarImage.gameObject.SetActive(true);
                    }
                });
            }
        }

        protected override void OnBeforeRecycleOrDisableViewsHolder(OnlineGameViewHolder inRecycleBinOrVisible, int newItemIndex)
        {
            base.OnBeforeRecycleOrDisableViewsHolder(inRecycleBinOrVisible, newItemIndex);
        }
    }
}
