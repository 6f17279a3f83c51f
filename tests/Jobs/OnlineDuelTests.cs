using System;
using System.Linq;
using Crossword;
using Enums;
using Models;
using UI.Managers;
using UI.View;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Jobs
{
    public class OnlineDuelTests
    {
        private readonly ITestOutputHelper _out;
        public OnlineDuelTests(ITestOutputHelper o) { _out = o; }

        internal static bool Until(Func<bool> condition, double seconds = 15)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Engine.Frame();
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        [Fact]
        public void Scratch()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            _out.WriteLine("uid=" + profile.UserId);
            TestGame.Click(TestGame.Find<GameUIView>(), "_mainMenuButton");
            Assert.True(Until(() => game.Resolve<AppSceneManager>().GetCurrentSceneType() == ProjectScenes.Menu && TestGame.Find<MainScreenView>() != null));
            Engine.RunFrames(5);
            game.Resolve<PopupManager>().CloseAll();
            TestGame.Click(TestGame.Find<MainScreenView>(), "_playWithBotButton");
            var popup = TestGame.Find<NewNetworkGamePopupView>();
            _out.WriteLine("popup=" + popup);
            TestGame.Click(popup, "_randomPlayerButton");
            bool searchSeen = false;
            Assert.True(Until(() => (searchSeen |= TestGame.Find<SearchPopupView>() != null) && game.Resolve<MultiplayerManager>().GetCurrentOnlineGame() != null && game.Resolve<AppSceneManager>().GetCurrentSceneType() == ProjectScenes.Game && TestGame.Find<Crossword.Selector.SelectorController>() != null));
            Engine.RunFrames(30);
            var mm = game.Resolve<MultiplayerManager>();
            _out.WriteLine("game " + mm.GetCurrentOnlineGame().GameId + " turn " + mm.GetCurrentOnlineGame().IsPlayerTurn + " search seen " + searchSeen + " now " + (TestGame.Find<SearchPopupView>() != null));
            var level = profile.CurrentOnlineLevel;
            _out.WriteLine("words " + string.Join(",", level.Words.Select(x => x.Word + (x.IsBonus ? "*" : "") + (x.IsPayment ? "$" : ""))));
            for (int i = 0; i < 6 && !mm.GetCurrentOnlineGame().IsFinished; i++)
            {
                Until(() => mm.GetCurrentOnlineGame() == null || mm.GetCurrentOnlineGame().IsPlayerTurn);
                if (mm.GetCurrentOnlineGame() == null) break;
                Engine.RunFrames(10);
                string w = level.Words.First(x => !x.IsBonus && !mm.GetCurrentOnlineGame().OpenedWords.Contains(x.Word)).Word;
                game.Swipe(w);
                Engine.RunFrames(10);
                var g = mm.GetCurrentOnlineGame();
                _out.WriteLine(w + ": " + (g == null ? "null" : g.PlayerScore + ":" + g.OtherPlayerScore + " " + g.State + " turn " + g.IsPlayerTurn + " words " + string.Join(",", g.OpenedWords)));
                if (g == null) break;
            }
            Until(() => TestGame.Find<UI.View.Popups.LevelLosePopupView>() != null);
            var lose = TestGame.Find<UI.View.Popups.LevelLosePopupView>();
            _out.WriteLine("lose popup " + lose);
            if (lose != null)
            {
                _out.WriteLine(TestGame.Field<TMPro.TextMeshProUGUI>(lose, "_titleText").text + " / " + TestGame.Field<TMPro.TextMeshProUGUI>(lose, "_scoringText").text);
            }
            _out.WriteLine($"bot games {profile.PvpBotGames} wins {profile.PvpWinCount} online {profile.OnlineVictories} list {mm.ActiveGames.Count}");
        }
    }
}
