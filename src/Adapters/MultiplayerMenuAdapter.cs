/*
 * Shows the player's active online games in a recycling scroll list, built on start and again
 * whenever the multiplayer manager raises its games-list update. Each build copies the games into
 * the shared data list, players' turns first, and resets the item count. The base adapter then
 * requests view holders and fills each one from that list by item index. Filling a holder wires
 * its open button and loads the opponent's avatar asynchronously.
 */
using frame8.Logic.Misc.Visual.UI.MyListView;
using frame8.ScrollRectItemsAdapter.Util;
using Zenject;
using System.Linq;
using System;
using Crossword;
using Services;
using Models;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;

namespace Adapters
{
	public class MultiplayerMenuAdapter : SRIA<OnlineGameParams, OnlineGameViewHolder>
	{
		#region View lifecycle

		[Inject] private MultiplayerManager _multiplayerManager;
		[Inject] private FileManager _fileManager;
		[Inject] private PlayerProfile _playerProfile;

		protected override void Start()
		{
			// Subscribing here lets later list updates rebuild the view, and OnDestroy removes the
			// handler so the manager stops calling into a destroyed adapter.
			_multiplayerManager.GamesListUpdateEvent += Initialize;

			base.Start();
            Initialize();
        }

		protected override void OnDestroy()
		{
			base.OnDestroy();
            _multiplayerManager.GamesListUpdateEvent -= Initialize;
        }

		private void Initialize()
		{
            // If there is no list yet, the items already shown stay as they are.
            if (_multiplayerManager.ActiveGames == null)
            {
                return;
            }

            _Params.Data.Clear();

            // Games where it is the player's turn sort first, because false orders before true,
            // and within each group the newest come first. For example, A (turn, ts 5), B (not
            // turn, ts 9) and C (turn, ts 7) become C, A, B.
            var games = _multiplayerManager.ActiveGames
                .OrderBy(p => !p.IsPlayerTurn)
                .ThenByDescending(p => p.Timestamp)
                .ToList();

            games.ForEach(p => _Params.Data.Add(p));
			
			ResetItems(games.Count);
        }

        #endregion

        #region SRIA implementation

        protected override OnlineGameViewHolder CreateViewsHolder(int itemIndex)
        {
            var instance = new OnlineGameViewHolder();
            instance.Init(_Params.itemPrefab, itemIndex);

            return instance;
        }

		protected override async void UpdateViewsHolder(OnlineGameViewHolder newOrRecycled)
		{
			var model = _Params.Data[newOrRecycled.ItemIndex];
            // Holders are recycled, so the previous game's click listener is cleared before this
            // game's listener is added.
            newOrRecycled.OpenGameButton.onClick.RemoveAllListeners();

            newOrRecycled.SetState(model, _playerProfile);

            if (string.IsNullOrEmpty(model.GameId) == false)
            {
                newOrRecycled.OpenGameButton.onClick.AddListener(() => _multiplayerManager.OpenOnlineGame(model));
                newOrRecycled.AvatarImage.gameObject.SetActive(false);

                //load data in parallel to avoid importance of the order
                _fileManager.LoadFirebaseImage(model.OtherPlayerAvatar, sprite =>
                {
                    // The holder may be reused for another game before the image arrives, so the
                    // sprite is applied only if the holder still shows this game id.
                    if (newOrRecycled.Model.GameId == model.GameId)
                    {
                        newOrRecycled.AvatarImage.sprite = sprite;
                        newOrRecycled.AvatarImage.gameObject.SetActive(true);
                    }
                });
            }
        }

        #endregion
	}
}
