/*
 * Keeps the player's online crossword games in step with the server. It authenticates the player,
 * holds the list of active games and the game currently open, and sends turn, invite, rematch,
 * bot-game and link requests through the request factory. Several calls wait until the profile has
 * a user id, so they only go ahead after PlayerAuth has succeeded. Tick, which Zenject runs every
 * frame, empties the Firebase deep-link and pushed-game queues and sends list and tutorial
 * requests that were flagged elsewhere. Pushed and fetched game states go through UpdateGameList,
 * and each list change is saved to the profile before GamesListUpdateEvent fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Enums;
using Firebase;
using Models;
using Plugins.AsyncAwaitUtil.Source;
using Services;
using Signals;
using UI.Managers;
using UnityEngine;
using Zenject;

namespace Crossword
{
    public class MultiplayerManager : IInitializable, ITickable
    {
        [Inject] private FirebaseManager _firebaseManager;
        [Inject] private RequestFactory _requestFactory;
        [Inject] private GameDataInitiator _gameDataInitiator;
        [Inject] private CompletedLevelsCacheModel _levelsCache;
        [Inject] private SignalBus _signalBus;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private CommandManager _commandManager;
        [Inject] private AppSceneManager _appSceneManager;
        [Inject] private UnityCallbacksSender _unityCallbacksSender;
        [Inject] private DataManager _dataManager;
        [Inject] private FileManager _fileManager;
        [Inject] private InternetManager _internetManager;
        /// <summary>
        /// The game shown in the game scene. It is set by LoadOnlineGameCommand, replaced by a
        /// newer state in UpdateGameList, and cleared by CloseGame and OnGameComplete.
        /// </summary>
        private ActiveGameModel _currentActiveGameModel;
        /// <summary>
        /// Used as the list of ActiveGameModel entries. It is passed to UpdateCurrentGameList on
        /// every list event, so it is the copy the profile stores.
        /// </summary>
        private OnlineGamesResponseModel _onlineGamesList = new OnlineGamesResponseModel();
        public KeyValuePair<string, string> InviteIds;
        /// <summary>
        /// Set while an auth request is in flight, so that a second PlayerAuth call returns at once
        /// instead of sending a duplicate request.
        /// </summary>
        private bool _authInProgress;

        public string FirebaseToken { get; set; }

        /// <summary>
        /// Each event starts with an empty handler, so Invoke can be called without a null check
        /// even when nothing has subscribed.
        /// </summary>
        public event Action GamesListUpdateEvent = () => { };
        public event Action CurrentGameUpdateEvent = () => { };
        public event Action ProfileUpdateEvent = () => { };

        public ActiveGameModel GetCurrentOnlineGame()
        {
            return _currentActiveGameModel;
        }
        private void RequestActiveGamesUpdate()
        {
            // Only raises a flag. Tick sends the request on a later frame, once a user id exists.
            _gamesListUpdateRequest = true;
        }
        public void Initialize()
        {
            // Subscriptions are set up before FirebaseToken is seeded from the profile. The token
            // handler overwrites that value whenever Firebase delivers a token.
            _firebaseManager.FirebaseTokenRecievedEvent += FirebaseManagerOnFirebaseTokenRecievedEvent;
            _unityCallbacksSender.ApplicationPauseChangedEvent += UnityCallbacksSenderOnApplicationPauseChangedEvent;
            _signalBus.Subscribe<YesInternetConnectionSignal>(OnInternetActivated);
            _signalBus.Subscribe<NotificationPopupSignal>(OpenGameFromNotification);
            if (Application.isEditor)
            {
                // In the editor a test signal feeds a fixed token through the normal token
                // handler, so the token flow can run without Firebase.
                _signalBus.Subscribe<TestRequestSignal>(OnTestRequest);
            }
            FirebaseToken = _playerProfile.FirebaseToken;
        }

        public async void OpenGameFromNotification(NotificationPopupSignal signal)
        {
            Debug.LogError("Load game from push");
            await LoadOnlineGameCommand(signal.gameModel);
        }
        private async void OnInternetActivated(YesInternetConnectionSignal obj)
        {
            // Auth is attempted first, then both Tick flags are raised. This re-arms a tutorial
            // request that had already been consumed.
            await PlayerAuth();
            _gamesListUpdateRequest = true;
            _tutorialFinishedRequest = true;
        }

        private void UnityCallbacksSenderOnApplicationPauseChangedEvent(object sender, bool e)
        {
            // e is false when the app resumes, so a fresh games list is requested on resume and
            // not on pause.
            if (!e)
            {
                RequestActiveGamesUpdate();
            }
        }

        public async Task PlayerAuth()
        {
            // Returns early when a user id already exists or a request is running. A failed
            // response leaves the id empty and clears the flag, so a later call retries.
            if (!string.IsNullOrEmpty(_playerProfile.UserId) || _authInProgress)
                return;

            _authInProgress = true;
            AuthResponseModel authResponse =
                await _requestFactory.Create<AuthRequestModel>()
                    .GetModelRequest<AuthResponseModel>();

            if (authResponse != null)
            {
                _gameDataInitiator.SetUserId(authResponse.UserId, authResponse.PlayerName, authResponse.AvatarUrl);
                _fileManager.LoadFirebaseImage(authResponse.AvatarUrl);
                OnProfileUpdateEvent();
            }

            _authInProgress = false;
        }

        public async void Start()
        {
            // Games saved in the profile are restored into the list without firing events, before
            // auth starts.
            _playerProfile.OnlineGamesList?.ForEach(AddActiveGame);
            await PlayerAuth();
        }

        private void FirebaseManagerOnFirebaseGameStateRecievedEvent(object sender, ActiveGameModel e)
        {
            Debug.Log("Update Game from push");

            // Drops stale pushes. With a stored entry at timestamp 100, a push for the same game
            // at 100 is ignored and one at 101 goes through.
            if (_onlineGamesList.Any(p => (p.GameId == e.GameId && e.Timestamp <= p.Timestamp)))
            {
                return;
            }
            
            // A finished game that is not in the list is not added.
            if (_onlineGamesList.TrueForAll(p=>p.GameId!=e.GameId) && e.IsFinished)
            {
                return;
            }
            
            Debug.Log("Updating Old Game ");

            List<ActiveGameModel> listToUpdate = new List<ActiveGameModel>();
            listToUpdate.Add(e);
            // A push is merged entry by entry (false), not as a replacement of the whole list.
            UpdateGameList(listToUpdate, false);
        }

        private void AddActiveGame(ActiveGameModel p)
        {
            _onlineGamesList.Add(p);
        }

        private void OnTestRequest(TestRequestSignal obj)
        {
            FirebaseManagerOnFirebaseTokenRecievedEvent(this, "UnityDeveloper2");
        }

        private void FirebaseManagerOnFirebaseTokenRecievedEvent(object sender, string token)
        {
            FirebaseToken = token;
            // The token is always stored. The rest is skipped only when it matches the saved token
            // and the player already has an id.
            if (_playerProfile.FirebaseToken == token && !string.IsNullOrEmpty(_playerProfile.UserId))
            {
                Debug.LogError("auth complete uuid " + _playerProfile.UserId);
                return;
            }

            _gameDataInitiator.SetUserToken(token);

            // The profile update is queued as a command, and the short link is requested without
            // awaiting it. Both wait for a user id before contacting the server.
            _commandManager.AddCommand(new Command(UpdateProfile), "updateProfileWithToken");
            GetShortLink();
        }

        private void UpdateGameList(List<ActiveGameModel> activeGameModels, bool updateListWithClear = true)
        {
            // The current game is snapshotted before the list changes, so the timestamp compared
            // below is the one held before this merge.
            var curGame = _currentActiveGameModel == null ? null : _currentActiveGameModel.Clone();
            if (updateListWithClear)
            {
                _onlineGamesList.UpdateFromList(activeGameModels);
            }
            else
            {
                foreach (var activeGame in activeGameModels)
                {
                    _onlineGamesList.UpdateFromState(activeGame);
                }
            }

            if (!string.IsNullOrEmpty(curGame?.GameId))
            {
                // Only a strictly newer state replaces the open game. If the open game is at 5, an
                // incoming state at 7 becomes current and one at 5 does not.
                if (activeGameModels.Find(p => p.GameId == curGame.GameId && p.Timestamp > curGame.Timestamp) != null)
                {
                    UpdateCurrentGameState(activeGameModels.Find(p =>
                        p.GameId == curGame.GameId && p.Timestamp > curGame.Timestamp));
                }
            }
            OnGamesListUpdateEvent();
        }

        public async Task UpdateProfile()
        {
            // Suspends until the profile has a user id, because the predicate is re-checked on
            // later frames.
            await new WaitUntil(IsAuthorizedForProfileUpdate);

            RequestStatusResponse response = await _requestFactory.Create<UpdateProfileRequestModel>()
                .GetModelRequest<RequestStatusResponse>();

            if (response != null)
            {
                OnProfileUpdateEvent();
            }
            else
            {
                Debug.LogError("Auth error");
            }
        }
        private async void StartNewGame(object sender, string userInviteId)
        {
            Debug.LogError($"try start new game with id {userInviteId} & {_playerProfile.UserId}");

            // Opening one's own invite link does nothing.
            if (_playerProfile.UserId == userInviteId)
            {
                return;
            }
            // The own id and the inviting id are stored as a pair in the public InviteIds field
            // before the create-game request is built.
            InviteIds = new KeyValuePair<string, string>(_playerProfile.UserId, userInviteId);
            CreateOnlineGameResponseModel response = await _requestFactory.Create<CreateOnlineGameRequestModel>()
                .GetModelRequest<CreateOnlineGameResponseModel>();
            Debug.LogError(response);
        }


        public async void LoadActiveGames()
        {
            await new WaitUntil(IsAuthorizedForGamesList);

            OnlineGamesResponseModel response = await _requestFactory.Create<GetGamesListRequestModel>()
                .GetModelRequest<OnlineGamesResponseModel>();
            if (response != null)
            {
                // A full server list goes through UpdateFromList (clear mode), unlike single
                // pushed states.
                UpdateGameList(response, true);
            }

            Debug.LogError(response);
        }

        public bool IsOnlineGameOpen { get; private set; }

        public async void MakeTurn(string word, Action<PlayerTurnResponse> action, bool isGolden = false)
        {
            SelectedWord = word;
            // The turn is taken away locally before the request is sent. If the response is null,
            // the game stays in this state with PendingRequest set.
            _currentActiveGameModel.IsPlayerTurn = false;
            _currentActiveGameModel.PendingRequest = _requestFactory.Create<MakeTurnRequestModel>();
            _currentActiveGameModel.PendingRequest.Word = word;
            _currentActiveGameModel.PendingRequest.UuidGame = GetCurrentOnlineGame()?.GameId;
            PlayerTurnResponse response = await _currentActiveGameModel.PendingRequest.GetModelRequest<PlayerTurnResponse>();

            if (response != null)
            {
                // The returned game is forced to not-your-turn before the callback sees it and
                // before it is merged into the list.
                response.ActiveGame.IsPlayerTurn = false;
                action?.Invoke(response);
                UpdateGameList(new List<ActiveGameModel>{response.ActiveGame},false);
            }
        }

        public async void AcceptGame(ActiveGameModel model,bool acceptState)
        {
            // Only games carrying an invite message send an accept request. Every other model is
            // left untouched, which lets LoadOnlineGameCommand call this for any game.
            if (model.MessageType == "USER_INVITE")
            {
                AcceptGameRequest request = _requestFactory.Create<AcceptGameRequest>();
                request.AcceptState = acceptState;
                request.Guid = model.GameId;
                RequestStatusResponse response = await request.GetModelRequest<RequestStatusResponse>();
                if (response == null)
                {
                    return;
                }

                // Clearing the message type after a successful reply stops later opens of the same
                // game from sending the accept again.
                model.MessageType = string.Empty;
                OnGamesListUpdateEvent();
            }
        }

        private void UpdateCurrentGameState(ActiveGameModel model)
        {
            Debug.Log("Current Game Update");
            _currentActiveGameModel = model;
            OnCurrentGameUpdateEvent();
        }

        public async Task<LevelInfo> LoadCrossword(string guid)
        {
            // A level the profile lists but cannot return from its cache falls through to a
            // network fetch.
            if (_playerProfile.ContainsLevel(guid))
            {
                LevelInfo cachedLevel = _playerProfile.GetLevelFromCache(guid);
                if (cachedLevel != null)
                {
                    return cachedLevel;
                }
            }
            GetCrosswordRequestModel crosswordRequest = _requestFactory.Create<GetCrosswordRequestModel>();
            crosswordRequest.Guid = guid;
            CrosswordModel crosswordModel = await crosswordRequest.GetModelRequest<CrosswordModel>();
            if (crosswordModel == null)
            {
                return null;
            }

            LevelInfo levelInfo = new LevelInfo(crosswordModel);
            // The fetched level is cached under its game id, so reopening that game skips the
            // request.
            _playerProfile.AddOnlineCrossword(guid,levelInfo);

            return levelInfo;
        }

        public OnlineGamesResponseModel ActiveGames => _onlineGamesList;

        public string SelectedWord { get; set; }

        public int ActiveGamesCount =>
                _onlineGamesList.Count(p=>p.IsPlayerTurn);

        private bool _gamesListUpdateRequest = false;

        /// <summary>
        /// Starts true so the tutorial request can go out once after launch. Tick clears it right
        /// after sending, whatever the result.
        /// </summary>
        private bool _tutorialFinishedRequest = true;

        public async void TutorialFinished()
        {
            RequestStatusResponse response = await _requestFactory.Create<TutorialFinishedRequestModel>()
                .GetModelRequest<RequestStatusResponse>();
            if (response != null)
            {
                // Marking the invite as sent stops Tick from sending this request again.
                _playerProfile.TutorialInviteSent = true;
            }
        }


        public async void RequestRematch(ActiveGameModel model)
        {
            // The search popup opens with the opponent's details before the request. Each failure
            // path below closes it again.
            _signalBus.Fire(new OpenSearchPopupSignal
            {
                PlayerLevel = model.OtherPlayerLevel,
                AvatarUrl = model.OtherPlayerAvatar,
                PlayerName = model.OtherPlayerName
            });
            RematchRequestModel request = _requestFactory.Create<RematchRequestModel>();
            request.Guid = model.GameId;
            CreateOnlineGameResponseModel response = await request.GetModelRequest<CreateOnlineGameResponseModel>();

            if (response == null)
            {
                _signalBus.Fire<CloseSearchPopupSignal>();
                return;
            }
            if (Application.isEditor)
            {
                LoadActiveGames();
            }
            // The rematch response only carries a game id, so the full game state is fetched
            // before the game is opened.
            ActiveGameModel activeGame = await GetGameModel(response.GameId);
            if (activeGame == null)
            {
                _signalBus.Fire<CloseSearchPopupSignal>();
                return;
            }
            bool needClosePopup = await LoadOnlineGameCommand(activeGame);
            if (needClosePopup)
            {
                _signalBus.Fire<CloseSearchPopupSignal>();
            }
        }

        public async Task OpenOnlineGameAsync(ActiveGameModel model)
        {
            await LoadOnlineGameCommand(model);
        }

        public void OpenOnlineGame(ActiveGameModel model)
        {
            if (!_internetManager.CheckInternetConnection())
            {
                return;
            }
            // The load is queued on the command manager under the "mainMenu" key instead of
            // running here. OpenOnlineGameAsync runs it directly.
            _commandManager.AddCommand(new Command(()=>LoadOnlineGameCommand(model)), "mainMenu");
        }
        /// <summary>
        /// The only return is true, so callers always close the search popup, also when the
        /// crossword could not be loaded and nothing opens.
        /// </summary>
        public async Task<bool> LoadOnlineGameCommand(ActiveGameModel model)
        {
            bool wasOnlineGameOpen = IsOnlineGameOpen;
            ActiveGameModel previousGame = _currentActiveGameModel;
            IsOnlineGameOpen = true;
            _currentActiveGameModel = model;
            // The model and the open flag are set before the await, so code that runs during the
            // crossword download already sees the new game.
            _playerProfile.CurrentOnlineLevel = await LoadCrossword(model.GameId);
            if (_playerProfile.CurrentOnlineLevel == null)
            {
                // The game shown before, if any, stays current.
                IsOnlineGameOpen = wasOnlineGameOpen;
                _currentActiveGameModel = previousGame;
                return true;
            }
            // Inside the game scene a signal swaps the level in place. From any other scene, the
            // game scene is loaded.
            if (_appSceneManager.GetCurrentSceneType() == ProjectScenes.Game)
            {
                _signalBus.Fire<ChangePvpLevelSignal>();
            }
            else
                await _appSceneManager.LoadScene(ProjectScenes.Game);
            AcceptGame(model, true);
            return true;
        }


        public string GetLongLink()
        {
            // The long link is escaped so it can be placed inside another URL.
            return WWW.EscapeURL($"{_firebaseManager.CreateAndDisplayLongLink()}");
        }


        public async Task<CreateOnlineGameResponseModel> PlayWithBot()
        {
            // The search popup opens only after the player is authorised, and it is closed on each
            // failed step.
            await new WaitUntil(IsAuthorizedForBotGame);
            _signalBus.Fire<OpenSearchPopupSignal>();
            CreateOnlineGameResponseModel response = await _requestFactory.Create<PlayWithBotRequestModel>()
                .GetModelRequest<CreateOnlineGameResponseModel>();
            
            if (Application.isEditor)
            {
                LoadActiveGames();
            }

            if (response == null)
            {
                _signalBus.Fire<CloseSearchPopupSignal>();
                return null;
            }

            ActiveGameModel activeGame = await GetGameModel(response.GameId);
            if (activeGame == null)
            {
                _signalBus.Fire<CloseSearchPopupSignal>();
                return null;
            }
            bool needClosePopup = await LoadOnlineGameCommand(activeGame);
            if (needClosePopup)
            {
                _signalBus.Fire<CloseSearchPopupSignal>();
            }
            return response;
        }

        public async Task<string> GetShortLink()
        {
            await new WaitUntil(IsAuthorizedForShortLink);
            // In the editor an extra link is created just to log it. The saved link is still
            // handled below.
            if (Application.isEditor)
            {
                var result = await _firebaseManager.CreateAndDisplayShortLinkAsync();
                Debug.Log("Get Short Link Request complete "+result.Url);
            }
            Debug.Log("Get Short Link Request");
            // A link is created and saved only when the profile has none. Later calls return the
            // saved one.
            if (string.IsNullOrEmpty(_playerProfile.ShortLink))
            {
                var result = await _firebaseManager.CreateAndDisplayShortLinkAsync();
                _gameDataInitiator.SetShortLink($"{result.Url}");
                Debug.Log("Get Short Link Request complete " + result.Url);
                return $"{result.Url}";
            }
            return _playerProfile.ShortLink;
        }

        public void Tick()
        {
            // A silent check, so an offline frame skips all queued work without prompting the
            // user. The queues keep their items until a later frame.
            if (!_internetManager.CheckInternetConnectionSilent())
                return;
            // Deep links wait in their queue until the player has a user id, while pushed game
            // states are handled straight away.
            while (_firebaseManager.DeepLinks.Count > 0 && !string.IsNullOrEmpty(_playerProfile.UserId))
            {
                string guid = _firebaseManager.DeepLinks.Dequeue();
                StartNewGame(this, guid);
            }

            while (_firebaseManager.PendingGames.Count > 0)
            {
                ActiveGameModel game = _firebaseManager.PendingGames.Dequeue();
                FirebaseManagerOnFirebaseGameStateRecievedEvent(this, game);
            }

            if (!string.IsNullOrEmpty(_playerProfile.UserId) && _gamesListUpdateRequest)
            {
                LoadActiveGames();
                // The flag is cleared once the load has been started, not when it finishes, so
                // each request produces one load.
                _gamesListUpdateRequest = false;
            }

            if (_playerProfile.TutorialFinished && !_playerProfile.TutorialInviteSent && _tutorialFinishedRequest)
            {
                TutorialFinished();
                _tutorialFinishedRequest = false;
            }
        }

        private async void GameRemoveRequest()
        {
            // Both reads run before the first await. OnGameComplete clears the current game right
            // after this call, and these values are taken before that happens.
            bool hasWin = GetCurrentOnlineGame().IsWinner;
            var request = _requestFactory.Create<RedeemGameRequest>();
            request.Guid = GetCurrentOnlineGame()?.GameId;
            var response = await request.GetModelRequest<RequestStatusResponse>();
            if (response != null)
            {
                if (hasWin)
                {
                    // A victory is counted only when the server confirms the removal and the game
                    // was won.
                    _playerProfile.OnlineVictories++;
                }
            }
        }

        public void OnGameComplete()
        {
            var oldGame = ActiveGames.Find(p=>p.GameId==_currentActiveGameModel.GameId);
            // The game is removed from the profile first. If it is missing from the list, the
            // method returns and the current game stays set.
            _playerProfile.RemoveOnlineGame(_currentActiveGameModel.GameId);
            if (oldGame == null)
                return;
            ActiveGames.Remove(oldGame);
            GameRemoveRequest();
            _currentActiveGameModel = null;
            OnGamesListUpdateEvent();
        }

        public void CloseGame()
        {
            // Only the open-game state is cleared. The game stays in the active list.
            IsOnlineGameOpen = false;
            _currentActiveGameModel = null;
        }

        protected virtual void OnGamesListUpdateEvent()
        {
           Debug.Log("Game list update");
            // The list is saved to the profile before listeners are told, so handlers read the
            // saved state.
            _playerProfile.UpdateCurrentGameList(_onlineGamesList);
            GamesListUpdateEvent.Invoke();
        }


        public async Task<ActiveGameModel> GetGameModel(string guid)
        {

            GetGameStatusRequestModel request = _requestFactory.Create<GetGameStatusRequestModel>();
            request.Guid = guid;
            // The status request sends both the game id and the player's own id.
            request.Uuid = _playerProfile.UserId;
            return await request.GetModelRequest<ActiveGameModel>();
        }

        protected virtual void OnProfileUpdateEvent()
        {
            ProfileUpdateEvent.Invoke();
        }

        protected virtual void OnCurrentGameUpdateEvent()
        {
            CurrentGameUpdateEvent.Invoke();
        }

        private bool IsAuthorizedForProfileUpdate()
        {
            // The four IsAuthorizedFor predicates below all test the same thing: they become true
            // once a user id exists.
            return !string.IsNullOrEmpty(_playerProfile.UserId);
        }

        private bool IsAuthorizedForGamesList()
        {
            return !string.IsNullOrEmpty(_playerProfile.UserId);
        }

        private bool IsAuthorizedForBotGame()
        {
            return !string.IsNullOrEmpty(_playerProfile.UserId);
        }

        private bool IsAuthorizedForShortLink()
        {
            return !string.IsNullOrEmpty(_playerProfile.UserId);
        }
    }
}
