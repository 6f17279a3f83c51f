// Stand-in for the online game server: a small in-memory HTTP server on 127.0.0.1 that answers the
// client's requests (POST <base><path> with a JSON body, JSON answers) and hands each game update
// to the messaging stand-in as a push under the player's token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Firebase.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Start with <see cref="Start"/>; the client reaches it through <see cref="BaseUrl"/>.
    /// Paths: auth-user, update-user, create-game, games-list, play-with-bot, game-status,
    /// get-crossword, make-turn, accept-game, rematch, tutorial-finished, redeem-game.
    /// </summary>
    public class GameServerStandIn : IDisposable
    {
        private const string BotNick = "Bot";
        private const string Active = "ACTIVE";
        private const string Finished = "FINISHED";
        private const string InviteMsg = "USER_INVITE";
        private const string NewGameMsg = "NEW_GAME";

        private readonly object _lock = new object();
        private readonly Dictionary<string, User> _usersByDevice = new Dictionary<string, User>();
        private readonly Dictionary<string, User> _usersById = new Dictionary<string, User>();
        private readonly Dictionary<string, Game> _games = new Dictionary<string, Game>();
        private readonly List<CrosswordData> _crosswords;
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private HttpListener _listener;
        private int _userCount;
        private int _gameCount;
        private double _lastStepTime;

        /// <summary>"http://127.0.0.1:PORT/", ending with the path separator.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>How long the bot waits before it answers a player's turn.</summary>
        public TimeSpan BotReplyDelay { get; set; } = TimeSpan.FromSeconds(0.5);

        /// <summary>A request path answered with an error, as a server down for that request; null for none.</summary>
        public string FailingPath { get; set; }

        private GameServerStandIn()
        {
            using (Stream stream = typeof(GameServerStandIn).Assembly.GetManifestResourceStream("GameServer.crosswords.json"))
            using (var reader = new StreamReader(stream))
            {
                _crosswords = JsonConvert.DeserializeObject<List<CrosswordData>>(reader.ReadToEnd());
            }
        }

        /// <summary>Listens on 127.0.0.1 at a free port.</summary>
        public static GameServerStandIn Start()
        {
            var server = new GameServerStandIn();
            for (int attempt = 0; ; attempt++)
            {
                int candidate = FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{candidate}/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < 10)
                {
                    listener.Close();
                    continue;
                }

                server._listener = listener;
                server.BaseUrl = $"http://127.0.0.1:{candidate}/";
                break;
            }

            Task.Run(server.Serve);
            return server;
        }

        public void Stop()
        {
            if (_stop.IsCancellationRequested)
            {
                return;
            }
            _stop.Cancel();
            _listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (!_stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var pushes = new List<KeyValuePair<string, string>>();
            int status = 200;
            object answer;
            string path = context.Request.Url.AbsolutePath.Trim('/');
            try
            {
                if (context.Request.HttpMethod != "POST")
                {
                    throw new ApiError(405, "POST only");
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                JObject request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                lock (_lock)
                {
                    answer = Dispatch(path, request, pushes);
                }
            }
            catch (ApiError e)
            {
                status = e.Status;
                answer = new { error = e.Message };
            }
            catch (JsonException e)
            {
                status = 400;
                answer = new { error = e.Message };
            }
            catch (Exception e)
            {
                status = 500;
                answer = new { error = e.Message };
            }

            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away; the state change stands.
            }

            Deliver(pushes);
        }

        private object Dispatch(string path, JObject request, List<KeyValuePair<string, string>> pushes)
        {
            if (path == FailingPath)
            {
                throw new ApiError(503, "unavailable");
            }
            switch (path)
            {
                case "auth-user":
                    return AuthUser(request);
                case "update-user":
                    return UpdateUser(request);
                case "create-game":
                    return CreateGame(request, pushes);
                case "games-list":
                    return GamesList(request);
                case "play-with-bot":
                    return PlayWithBot(request, pushes);
                case "game-status":
                    return GameStatus(request);
                case "get-crossword":
                    return GetCrossword(request);
                case "make-turn":
                    return MakeTurn(request, pushes);
                case "accept-game":
                    return AcceptGame(request);
                case "rematch":
                    return Rematch(request, pushes);
                case "tutorial-finished":
                    return TutorialFinished(request, pushes);
                case "redeem-game":
                    return RedeemGame(request);
                default:
                    throw new ApiError(404, "unknown path " + path);
            }
        }

        // ---- requests ----

        /// <summary>{"deviceId","utcOffset"} → {"uuid","nickname","avatar"}; finds or creates the user.</summary>
        private object AuthUser(JObject request)
        {
            string deviceId = Required(request, "deviceId");
            if (!_usersByDevice.TryGetValue(deviceId, out User user))
            {
                _userCount++;
                user = new User { Uuid = "user-" + _userCount, Nickname = "Player" + _userCount };
                _usersByDevice.Add(deviceId, user);
                _usersById.Add(user.Uuid, user);
            }
            return new UserAnswer { Uuid = user.Uuid, Nickname = user.Nickname, Avatar = user.Avatar };
        }

        /// <summary>{"uuid","nickname","avatar","token","level"} → {"msg":"ok"}; stores the given fields.</summary>
        private object UpdateUser(JObject request)
        {
            User user = UserOf(request);
            string nickname = (string)request["nickname"];
            if (!string.IsNullOrEmpty(nickname))
            {
                user.Nickname = nickname;
            }
            if (request["avatar"] != null && request["avatar"].Type != JTokenType.Null)
            {
                user.Avatar = (string)request["avatar"];
            }
            string token = (string)request["token"];
            if (!string.IsNullOrEmpty(token))
            {
                user.Token = token;
            }
            if (request["level"] != null && request["level"].Type == JTokenType.Integer)
            {
                user.Level = (int)request["level"];
            }
            return Ok();
        }

        /// <summary>
        /// {"uuid": me, "inviteId": inviter} → {"uuid": gameId}. The inviter gets USER_INVITE and
        /// the first move; the caller gets NEW_GAME. Both get the game as a push.
        /// </summary>
        private object CreateGame(JObject request, List<KeyValuePair<string, string>> pushes)
        {
            User me = UserOf(request);
            string inviteId = Required(request, "inviteId");
            if (!_usersById.TryGetValue(inviteId, out User inviter))
            {
                throw new ApiError(404, "unknown user " + inviteId);
            }
            if (inviter == me)
            {
                throw new ApiError(400, "cannot play against yourself");
            }

            Game game = NewGame(new Seat(inviter, InviteMsg), new Seat(me, NewGameMsg));
            AddPushes(game, pushes, null);
            return new IdAnswer { Uuid = game.Id };
        }

        /// <summary>{"uuid"} → [game…]: every game of the user that the user has not redeemed.</summary>
        private object GamesList(JObject request)
        {
            User user = UserOf(request);
            var list = new List<GameView>();
            foreach (Game game in _games.Values)
            {
                int seat = game.SeatOf(user);
                if (seat >= 0 && !game.Seats[seat].Redeemed)
                {
                    list.Add(View(game, seat));
                }
            }
            return list;
        }

        /// <summary>{"uuid"} → {"uuid": gameId}: a new game against the bot; the player moves first.</summary>
        private object PlayWithBot(JObject request, List<KeyValuePair<string, string>> pushes)
        {
            User user = UserOf(request);
            Game game = NewGame(new Seat(user, NewGameMsg), Seat.Bot(user.Level));
            AddPushes(game, pushes, null);
            return new IdAnswer { Uuid = game.Id };
        }

        /// <summary>{"uuid","guid"} → the game as seen by uuid.</summary>
        private object GameStatus(JObject request)
        {
            User user = UserOf(request);
            Game game = GameOf(request, "guid");
            return View(game, SeatOrThrow(game, user));
        }

        /// <summary>{"uuid","guid": gameId} → the game's crossword.</summary>
        private object GetCrossword(JObject request)
        {
            User user = UserOf(request);
            Game game = GameOf(request, "guid");
            SeatOrThrow(game, user);
            return game.Crossword;
        }

        /// <summary>
        /// {"uuid","uuidGame","word"} → {"status": game after this move, "score": n}. The word must
        /// be a grid or bonus word of the game's crossword not found before, on the player's turn.
        /// The rival gets the new state as a push; a bot rival answers later with a word of its own.
        /// </summary>
        private object MakeTurn(JObject request, List<KeyValuePair<string, string>> pushes)
        {
            User user = UserOf(request);
            Game game = GameOf(request, "uuidGame");
            int seat = SeatOrThrow(game, user);
            string word = Required(request, "word");
            if (game.IsFinished)
            {
                throw new ApiError(409, "game is finished");
            }
            if (game.Turn != seat)
            {
                throw new ApiError(409, "not your turn");
            }
            string canonical = game.AllWords().FirstOrDefault(w => string.Equals(w, word, StringComparison.OrdinalIgnoreCase));
            if (canonical == null)
            {
                throw new ApiError(400, "not a word of this crossword: " + word);
            }
            if (game.Answered.Contains(canonical))
            {
                throw new ApiError(409, "already found: " + canonical);
            }

            int score = ApplyWord(game, seat, canonical);
            GameView view = View(game, seat);
            AddPushes(game, pushes, user);

            Seat rival = game.Seats[1 - seat];
            if (rival.IsBot && !game.IsFinished)
            {
                ScheduleBotReply(game, game.LastStepTime);
            }
            return new TurnAnswer { Status = view, Score = score };
        }

        /// <summary>{"uuid","guid","acceptState"} → {"msg":"ok"}: true clears the invite, false drops the game.</summary>
        private object AcceptGame(JObject request)
        {
            User user = UserOf(request);
            Game game = GameOf(request, "guid");
            int seat = SeatOrThrow(game, user);
            if (request["acceptState"] != null && request["acceptState"].Type == JTokenType.Boolean && !(bool)request["acceptState"])
            {
                _games.Remove(game.Id);
            }
            else
            {
                game.Seats[seat].MsgType = "";
            }
            return Ok();
        }

        /// <summary>
        /// {"uuid","guid": oldGameId} → {"uuid": newGameId}: a new game with the same rival. A human
        /// rival gets USER_INVITE and the first move; against the bot the player moves first.
        /// </summary>
        private object Rematch(JObject request, List<KeyValuePair<string, string>> pushes)
        {
            User user = UserOf(request);
            Game old = GameOf(request, "guid");
            int seat = SeatOrThrow(old, user);
            Seat rival = old.Seats[1 - seat];
            Game game = rival.IsBot
                ? NewGame(new Seat(user, NewGameMsg), Seat.Bot(user.Level))
                : NewGame(new Seat(rival.User, InviteMsg), new Seat(user, NewGameMsg));
            AddPushes(game, pushes, null);
            return new IdAnswer { Uuid = game.Id };
        }

        /// <summary>{"uuid"} → {"msg":"ok"}: the first time, the bot invites the player (USER_INVITE, player moves first).</summary>
        private object TutorialFinished(JObject request, List<KeyValuePair<string, string>> pushes)
        {
            User user = UserOf(request);
            if (!user.TutorialInviteSent)
            {
                user.TutorialInviteSent = true;
                Game game = NewGame(new Seat(user, InviteMsg), Seat.Bot(user.Level));
                AddPushes(game, pushes, null);
            }
            return Ok();
        }

        /// <summary>{"uuid","guid"} → {"msg":"ok"}: a finished game leaves the user's list.</summary>
        private object RedeemGame(JObject request)
        {
            User user = UserOf(request);
            Game game = GameOf(request, "guid");
            int seat = SeatOrThrow(game, user);
            if (!game.IsFinished)
            {
                throw new ApiError(409, "game is not finished");
            }
            game.Seats[seat].Redeemed = true;
            return Ok();
        }

        // ---- game rules ----

        /// <summary>The first seat moves first.</summary>
        private Game NewGame(Seat first, Seat second)
        {
            _gameCount++;
            int crosswordIndex = (_gameCount - 1) % _crosswords.Count;
            CrosswordData crossword = JsonConvert.DeserializeObject<CrosswordData>(JsonConvert.SerializeObject(_crosswords[crosswordIndex]));
            var game = new Game
            {
                Id = "game-" + _gameCount,
                Crossword = crossword,
                Seats = new[] { first, second },
                Turn = 0,
                LastStepTime = NextStepTime()
            };
            crossword.Index = crosswordIndex + 1;
            crossword.Checksum = game.Id;
            _games.Add(game.Id, game);
            return game;
        }

        /// <summary>
        /// Grid words score their length, the coins word twice that, a bonus word 1. When every
        /// grid word is found the game finishes; otherwise the turn passes.
        /// </summary>
        private int ApplyWord(Game game, int seat, string word)
        {
            List<string> grid = game.GridWords();
            int score = !grid.Contains(word) ? 1
                : game.Crossword.CoinsWord != null && game.Crossword.CoinsWord.Word == word ? word.Length * 2
                : word.Length;
            game.Answered.Add(word);
            game.LastWord = word;
            game.Seats[seat].Score += score;
            if (grid.All(game.Answered.Contains))
            {
                game.IsFinished = true;
                Seat a = game.Seats[0];
                Seat b = game.Seats[1];
                game.WinnerNick = a.Score == b.Score ? "" : a.Score > b.Score ? a.Nick : b.Nick;
            }
            else
            {
                game.Turn = 1 - seat;
            }
            game.LastStepTime = NextStepTime();
            return score;
        }

        /// <summary>Unix seconds with milliseconds, strictly greater than every earlier step.</summary>
        private double NextStepTime()
        {
            double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
            if (now <= _lastStepTime)
            {
                now = _lastStepTime + 0.001;
            }
            _lastStepTime = now;
            return now;
        }

        /// <summary>After the delay the bot finds the first grid word still open, unless the game moved on.</summary>
        private void ScheduleBotReply(Game game, double stepTime)
        {
            Task.Delay(BotReplyDelay, _stop.Token).ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    return;
                }
                var pushes = new List<KeyValuePair<string, string>>();
                lock (_lock)
                {
                    int bot = game.Seats[0].IsBot ? 0 : 1;
                    if (!_games.ContainsKey(game.Id) || game.IsFinished || game.LastStepTime != stepTime || game.Turn != bot)
                    {
                        return;
                    }
                    string word = game.GridWords().First(w => !game.Answered.Contains(w));
                    ApplyWord(game, bot, word);
                    AddPushes(game, pushes, null);
                }
                Deliver(pushes);
            });
        }

        private GameView View(Game game, int seat)
        {
            Seat me = game.Seats[seat];
            Seat rival = game.Seats[1 - seat];
            List<string> grid = game.GridWords();
            return new GameView
            {
                NeedToStep = !game.IsFinished && game.Turn == seat,
                GameId = game.Id,
                RivalNick = rival.Nick,
                WordCount = grid.Count,
                WordAnsweredCount = game.Answered.Count(grid.Contains),
                LastStepTime = game.LastStepTime,
                AnsweredWords = new List<string>(game.Answered),
                YourScore = me.Score,
                RivalScore = rival.Score,
                RivalLevel = rival.Level,
                RivalAvatar = rival.Avatar ?? "",
                BCoord = null,
                LastAnsweredWord = game.LastWord,
                LastBCoord = null,
                WinnerNick = game.WinnerNick,
                GameState = game.IsFinished ? Finished : Active,
                MsgType = me.MsgType
            };
        }

        // ---- pushes ----

        /// <summary>Queues the game, as each human player sees it, for that player's token; skips one user.</summary>
        private void AddPushes(Game game, List<KeyValuePair<string, string>> pushes, User skip)
        {
            for (int i = 0; i < game.Seats.Length; i++)
            {
                User user = game.Seats[i].User;
                if (user == null || user == skip || string.IsNullOrEmpty(user.Token))
                {
                    continue;
                }
                pushes.Add(new KeyValuePair<string, string>(user.Token, JsonConvert.SerializeObject(View(game, i))));
            }
        }

        /// <summary>Push data: {"status": "&lt;game JSON&gt;"}. Sent outside the lock.</summary>
        private static void Deliver(List<KeyValuePair<string, string>> pushes)
        {
            foreach (KeyValuePair<string, string> push in pushes)
            {
                try
                {
                    FirebaseMessaging.Deliver(push.Key, new Dictionary<string, string> { { "status", push.Value } });
                }
                catch (Exception e)
                {
                    Console.WriteLine("GameServer: push to " + push.Key + " failed: " + e);
                }
            }
        }

        // ---- lookups ----

        private static string Required(JObject request, string name)
        {
            string value = (string)request[name];
            if (string.IsNullOrEmpty(value))
            {
                throw new ApiError(400, "missing " + name);
            }
            return value;
        }

        private User UserOf(JObject request)
        {
            string uuid = Required(request, "uuid");
            if (!_usersById.TryGetValue(uuid, out User user))
            {
                throw new ApiError(404, "unknown user " + uuid);
            }
            return user;
        }

        private Game GameOf(JObject request, string name)
        {
            string id = Required(request, name);
            if (!_games.TryGetValue(id, out Game game))
            {
                throw new ApiError(404, "unknown game " + id);
            }
            return game;
        }

        private static int SeatOrThrow(Game game, User user)
        {
            int seat = game.SeatOf(user);
            if (seat < 0)
            {
                throw new ApiError(403, "not a player of " + game.Id);
            }
            return seat;
        }

        private static StatusAnswer Ok()
        {
            return new StatusAnswer { Msg = "ok" };
        }

        // ---- state ----

        private class User
        {
            public string Uuid;
            public string Nickname;
            public string Avatar = "";
            public string Token;
            public int Level = 1;
            public bool TutorialInviteSent;
        }

        private class Seat
        {
            public User User;
            public string MsgType;
            public int Score;
            public bool Redeemed;
            private string _botNick;
            private int _botLevel;

            public Seat(User user, string msgType)
            {
                User = user;
                MsgType = msgType;
            }

            public static Seat Bot(int level)
            {
                return new Seat(null, "") { _botNick = BotNick, _botLevel = Math.Max(level, 0) };
            }

            public bool IsBot => User == null;
            public string Nick => IsBot ? _botNick : User.Nickname;
            public int Level => IsBot ? _botLevel : User.Level;
            public string Avatar => IsBot ? "" : User.Avatar;
        }

        private class Game
        {
            public string Id;
            public CrosswordData Crossword;
            public Seat[] Seats;
            public int Turn;
            public List<string> Answered = new List<string>();
            public string LastWord = "";
            public double LastStepTime;
            public bool IsFinished;
            public string WinnerNick = "";

            public int SeatOf(User user)
            {
                return Array.FindIndex(Seats, s => s.User == user);
            }

            /// <summary>Horizontal, vertical and coins words, in that order.</summary>
            public List<string> GridWords()
            {
                var words = Crossword.HWords.Concat(Crossword.VWords).Select(w => w.Word).ToList();
                if (Crossword.CoinsWord != null)
                {
                    words.Add(Crossword.CoinsWord.Word);
                }
                return words;
            }

            public IEnumerable<string> AllWords()
            {
                return GridWords().Concat(Crossword.BonusWords);
            }
        }

        private class ApiError : Exception
        {
            public readonly int Status;

            public ApiError(int status, string message) : base(message)
            {
                Status = status;
            }
        }
    }
}
