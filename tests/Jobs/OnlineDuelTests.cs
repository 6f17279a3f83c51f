/*
 * Plays online duels against the server's bot through the real menu and game screens, while a
 * shared HttpClient posts to the test server to read its view of a game. StartOnline yields a
 * signed-in player with a finished tutorial and one active game. StartBotDuel goes through the
 * menu search into a duel, and PlayToTheEnd plays turns until the result popup. The checks compare
 * client state (MultiplayerManager, profile counters, popup texts, opened cells) with game-status
 * and get-crossword replies, and cover wrong words, failing server paths, stale pushes and
 * rematches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Crossword;
using Enums;
using Firebase.Messaging;
using Models;
using Newtonsoft.Json.Linq;
using TMPro;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    public class OnlineDuelTests
    {
        /// <summary>
        /// One client is shared by all tests in the class.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// Polls for up to 15 seconds unless told otherwise.
        /// </summary>
        internal static bool Until(Func<bool> condition, double seconds = 15) => TestGame.Until(condition, seconds);

        /// <summary>A request of another device (or of the test) straight to the server stand-in.</summary>
        internal static JToken Post(TestGame game, string path, object body)
        {
            var content = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            // Blocks on the request and parses the reply as whatever JSON token it is: an array
            // for games-list, an object for game-status.
            return JToken.Parse(Http.PostAsync(game.Server.BaseUrl + path, content).Result.Content.ReadAsStringAsync().Result);
        }

        internal static string Text(object view, string field) => TestGame.Field<TMP_Text>(view, field).text;

        /// <summary>
        /// Resolves the crossword controller from the game scene's Zenject SceneContext. It returns
        /// null when no root object holds a context, so type checks on it stay false until the
        /// scene is up.
        /// </summary>
        internal static ICrosswordController Board() => UnityEngine.SceneManagement.SceneManager.GetSceneByBuildIndex((int)ProjectScenes.Game)
            .GetRootGameObjects().Select(o => o.GetComponent<Zenject.SceneContext>()).FirstOrDefault(c => c != null)?.Container.Resolve<ICrosswordController>();

        internal static void ToMenu(TestGame game)
        {
            TestGame.Click(TestGame.Find<GameUIView>(), "_mainMenuButton");
            Assert.True(Until(() => game.Resolve<AppSceneManager>().GetCurrentSceneType() == ProjectScenes.Menu && TestGame.Find<MainScreenView>() != null));
            Engine.RunFrames(5);
            // Unlike the menu tests' ToMenu, this one waits for no sign-in and closes every popup
            // the menu opened, so none covers the menu buttons.
            game.Resolve<PopupManager>().CloseAll();
        }

        /// <summary>
        /// A player whose first session (the tutorial) lasted long enough to sign in and hand its
        /// push token to the server; the next start sends the tutorial's bot invite (the first game).
        /// </summary>
        internal static TestGame StartOnline()
        {
            var game = TestGame.Start(tutorialDone: false);
            var profile = game.Resolve<PlayerProfile>();
            Assert.True(Until(() => !string.IsNullOrEmpty(profile.UserId)));
            // A condition that never holds makes this simply wait one second; the false result is
            // ignored.
            Until(() => false, 1);
            profile.SetTutorialFinished(profile.CurrentLevel);
            game.Restart();
            // After the restart the player is ready once exactly one active game exists.
            Assert.True(Until(() => game.Resolve<MultiplayerManager>().ActiveGames.Count == 1));
            return game;
        }

        /// <summary>In the menu, "play online", "random player": true once the search popup has come and gone and then holds.</summary>
        private static bool SearchForTheBot(Func<bool> then)
        {
            TestGame.Click(TestGame.Find<MainScreenView>(), "_playWithBotButton");
            TestGame.Field<UnityEngine.UI.Button>(TestGame.Find<NewNetworkGamePopupView>(), "_randomPlayerButton").onClick.Invoke();
            bool searched = false;
            // searched latches true on the first poll that finds the popup. The && short-circuit
            // checks then() only after that, and the whole condition holds only once the popup has
            // also gone. Without the latch, a poll made before the popup opened would pass at
            // once.
            return Until(() => (searched |= TestGame.Find<SearchPopupView>() != null) && then() && TestGame.Find<SearchPopupView>() == null);
        }

        /// <summary>Menu, "play online", "random player": the duel with the bot (the second crossword) opens.</summary>
        private static ActiveGameModel StartBotDuel(TestGame game)
        {
            ToMenu(game);
            Assert.True(SearchForTheBot(() => Board() is MultiplayerCrosswordController));
            // Extra frames let the duel screen settle before the current game is read.
            Engine.RunFrames(10);
            return Current(game);
        }

        private static ActiveGameModel Current(TestGame game) => game.Resolve<MultiplayerManager>().GetCurrentOnlineGame();

        private static JToken Status(TestGame game, string gameId) =>
            Post(game, "game-status", new { uuid = game.Resolve<PlayerProfile>().UserId, guid = gameId });

        private static int OpenCells() => TestGame.Find<CrosswordView>().GetComponentsInChildren<Letter>().Count(l => l.IsOpened);

        /// <summary>
        /// Distinct, because crossing words share cells: two words crossing in one cell of three
        /// letters each cover 5 cells, not 6.
        /// </summary>
        private static int CellsOf(TestGame game, IEnumerable<string> words) => game.Resolve<PlayerProfile>().CurrentOnlineLevel.Words
            .Where(w => !w.IsBonus && words.Contains(w.Word)).SelectMany(w => w.Positions).Distinct().Count();

        /// <summary>On each of the player's turns swipes the open grid word that pick chooses, until the game ends.</summary>
        private static void PlayToTheEnd(TestGame game, string gameId, Func<IEnumerable<WordInfo>, WordInfo> pick)
        {
            var level = game.Resolve<PlayerProfile>().CurrentOnlineLevel;
            while (true)
            {
                // Each round waits for either the result popup or the player's turn. The popup is
                // LevelLosePopupView for a win too.
                Assert.True(Until(() => TestGame.Find<LevelLosePopupView>() != null
                    || Current(game)?.IsPlayerTurn == true));
                if (TestGame.Find<LevelLosePopupView>() != null)
                {
                    return;
                }
                // Open words come from the server's answeredWords, so the bot's words are left out
                // too; pick sees only closed non-bonus words.
                var open = Status(game, gameId)["answeredWords"].Select(w => (string)w).ToList();
                game.Swipe(pick(level.Words.Where(w => !w.IsBonus && !open.Contains(w.Word))).Word);
            }
        }

        [Fact]
        public void SignedInPlayerPlaysADuelWithTheBotToTheEndAndAsksForARematch()
        {
            using var game = StartOnline();
            var profile = game.Resolve<PlayerProfile>();
            var duel = StartBotDuel(game);
            JToken crossword = Post(game, "get-crossword", new { uuid = profile.UserId, guid = duel.GameId });
            // The server's horizontal words, vertical words and coins word, sorted, must equal the
            // level's non-bonus words.
            Assert.Equal(crossword["hWords"].Concat(crossword["vWords"]).Append(crossword["coinsWord"]).Select(w => (string)w["word"]).OrderBy(w => w),
                profile.CurrentOnlineLevel.Words.Where(w => !w.IsBonus).Select(w => w.Word).OrderBy(w => w));
            Assert.Equal("Bot", duel.OtherPlayerName);

            // The first open word each turn: the bot gets the longer words and wins.
            PlayToTheEnd(game, duel.GameId, words => words.First());
            JToken status = Status(game, duel.GameId);
            var popup = TestGame.Find<LevelLosePopupView>();
            // The score line is the player's score, then " : ", then the rival's.
            Assert.Equal($"{status["yourScore"]} : {status["rivalScore"]}", Text(popup, "_scoringText"));
            Assert.Equal("You lost", Text(popup, "_titleText"));
            // One bot game counted and no win.
            Assert.Equal((1, 0), (profile.PvpBotGames, profile.PvpWinCount));
            Assert.DoesNotContain(game.Resolve<MultiplayerManager>().ActiveGames, g => g.GameId == duel.GameId);
            // The server drops the game from its list some time later, hence the polling.
            Assert.True(Until(() => !Post(game, "games-list", new { uuid = profile.UserId }).Any(g => (string)g["gameId"] == duel.GameId)));

            TestGame.Click(popup, "_rematchButton");
            // A rematch is a new game id, again against the bot, with the player moving first.
            Assert.True(Until(() => Current(game)?.GameId is string id && id != duel.GameId && Board() is MultiplayerCrosswordController));
            Assert.Equal(("Bot", true), (Current(game).OtherPlayerName, Current(game).IsPlayerTurn));
        }

        [Fact]
        public void ARightWordScoresAndOpensItsCellsAWrongOneDoesNothingAndTheBotsWordComesByPush()
        {
            using var game = StartOnline();
            // A 2-second bot delay keeps the state after the player's move observable before the
            // reply.
            game.Server.BotReplyDelay = TimeSpan.FromSeconds(2);
            var duel = StartBotDuel(game);
            var coins = game.Resolve<PlayerProfile>().CurrentOnlineLevel.Words.First(w => w.IsPayment);

            // The reversed spelling is not accepted: no score, the turn stays, no cell opens.
            game.Swipe(new string(coins.Word.Reverse().ToArray()));
            Engine.RunFrames(30);
            Assert.Equal(0, (int)Status(game, duel.GameId)["yourScore"]);
            Assert.True(Current(game).IsPlayerTurn);
            Assert.Equal(0, OpenCells());

            game.Swipe(coins.Word);
            // The coins word scores twice its length, so four letters give 8; its cells open and
            // the turn passes.
            Assert.True(Until(() => Text(TestGame.Find<GameUIView>(), "_playerScoreText") == (2 * coins.Word.Length).ToString()));
            Assert.Equal(coins.Positions.Length, OpenCells());
            Assert.False(Current(game).IsPlayerTurn);

            Assert.True(Until(() => Current(game).IsPlayerTurn));
            JToken status = Status(game, duel.GameId);
            Assert.Equal(2, status["answeredWords"].Count());
            // Once the bot has played, two words are answered and the opened cells equal the
            // distinct cells of both words.
            Assert.Equal(CellsOf(game, status["answeredWords"].Select(w => (string)w)), OpenCells());
            Assert.Equal(status["rivalScore"].ToString(), Text(TestGame.Find<GameUIView>(), "_otherPlayerScoreText"));
        }

        [Fact]
        public void ABotDuelWhoseStatusOrCrosswordFailsClosesTheSearchAndLeavesTheMenuReadyForTheNext()
        {
            using var game = StartOnline();
            ToMenu(game);
            // Each path fails in turn. The search popup still comes and goes, so then() is just
            // true.
            foreach (string failing in new[] { "game-status", "get-crossword" })
            {
                game.Server.FailingPath = failing;
                Assert.True(SearchForTheBot(() => true));
                Engine.RunFrames(10);
                // The player stays in the menu with no online game open and no current game.
                Assert.Equal((ProjectScenes.Menu, false, null), (game.Resolve<AppSceneManager>().GetCurrentSceneType(), game.Resolve<MultiplayerManager>().IsOnlineGameOpen, Current(game)));
            }
            game.Server.FailingPath = null;

            // A queued command that fails (a scene load, say) leaves its group free for the next.
            game.Resolve<Services.CommandManager>().AddCommand(new Services.Command(() => System.Threading.Tasks.Task.FromException(new InvalidOperationException("load failed"))), "mainMenu");
            Engine.RunFrames(3);
            // The next search opens the duel as usual.
            Assert.True(SearchForTheBot(() => Board() is MultiplayerCrosswordController));
            Assert.Equal("Bot", Current(game).OtherPlayerName);
        }

        [Fact]
        public void APushWithAnOlderStepTimeIsIgnored()
        {
            using var game = StartOnline();
            var duel = StartBotDuel(game);
            // A copy of the server's own status, with its step time 10 back, score 99 and the turn
            // given away.
            var stale = (JObject)Status(game, duel.GameId);
            stale["lastStepTime"] = (double)stale["lastStepTime"] - 10;
            stale["yourScore"] = 99;
            stale["needToStep"] = false;
            // Delivered as a push to the current token under the "status" key.
            FirebaseMessaging.Deliver(FirebaseMessaging.CurrentToken, new Dictionary<string, string> { { "status", stale.ToString() } });
            Engine.RunFrames(10);
            var current = game.Resolve<MultiplayerManager>().ActiveGames.Single(g => g.GameId == duel.GameId);
            // The older step time is ignored: score 0, still the player's turn, and the UI also
            // reads 0.
            Assert.Equal((0, true), (current.PlayerScore, current.IsPlayerTurn));
            Assert.Equal("0", Text(TestGame.Find<GameUIView>(), "_playerScoreText"));
        }

        [Fact]
        public void AWonDuelEndsWithTheWinTitleCountsTheVictoryAndOffersNoRematch()
        {
            using var game = StartOnline();
            var profile = game.Resolve<PlayerProfile>();
            var duel = StartBotDuel(game);

            // The best-paying word each turn (the coins word counts double): the player wins.
            PlayToTheEnd(game, duel.GameId, words => words.OrderByDescending(w => w.Word.Length * (w.IsPayment ? 2 : 1)).First());
            var popup = TestGame.Find<LevelLosePopupView>();
            Assert.Equal(("Well done!", "You won the duel!"), (Text(popup, "_titleText"), Text(popup, "_descriptionText")));
            // A won duel hides the rematch button.
            Assert.False(TestGame.Field<UnityEngine.UI.Button>(popup, "_rematchButton").gameObject.activeSelf);
            Assert.Equal((1, 1), (profile.PvpBotGames, profile.PvpWinCount));
            // The victory counter is set later than the popup, so it is polled.
            Assert.True(Until(() => profile.OnlineVictories == 1));
            // The server marks the game FINISHED.
            Assert.Equal("FINISHED", (string)Status(game, duel.GameId)["gameState"]);
        }
    }
}
