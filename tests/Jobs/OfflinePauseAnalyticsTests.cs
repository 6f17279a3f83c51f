using System;
using System.Linq;
using System.Reflection;
using Crossword;
using Purchasing;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Jobs
{
    public class OfflinePauseAnalyticsTests
    {
        private readonly ITestOutputHelper _out;
        public OfflinePauseAnalyticsTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Explore()
        {
            var log = new System.Collections.Generic.List<string>();
            Application.LogCallback cb = (c, s, t) => { lock (log) log.Add(c); };
            using var game = TestGame.Start();
            Application.logMessageReceived += cb;
            try {
            var profile = game.Resolve<PlayerProfile>();
            var pm = game.Resolve<PopupManager>();
            Func<string> popups = () => string.Join(",", pm.Windows.Select(w => w.GetType().Name));
            TestGame.Click(TestGame.Find<GameUIView>(), "_mainMenuButton");
            game.RunUntil(() => TestGame.Find<MultiplayerMenuView>() != null);
            Engine.RunFrames(10);
            pm.CloseAll();
            var mv = TestGame.Find<MultiplayerMenuView>();
            _out.WriteLine("online at menu: view " + TestGame.Field<GameObject>(mv, "_noInternetView").activeSelf);
            Engine.InternetReachable = false;
            Engine.RunFrames(3);
            _out.WriteLine("offline: popups " + popups() + " view " + TestGame.Field<GameObject>(mv, "_noInternetView").activeSelf);
            TestGame.Click(TestGame.Find<ProfileView>(), "_shopButton");
            var shop = TestGame.Find<ShopPopupView>();
            TestGame.Click(shop.ItemViews[0], "m_buyButton");
            _out.WriteLine("buy tap: popups " + popups() + " view " + TestGame.Field<GameObject>(mv, "_noInternetView").activeSelf + " preloader " + TestGame.Field<GameObject>(shop, "m_preloader").activeSelf);
            TestGame.Click(TestGame.Find<NoInternetConnectionPopupView>(), "_okButton");
            _out.WriteLine("ok: popups " + popups());
            lock (log) log.Add("---- going online");
            Engine.InternetReachable = true;
            game.RunUntil(() => { lock (log) return log.Any(l => l.StartsWith("Game list update")); });
            Engine.RunFrames(5);
            _out.WriteLine("online: popups " + popups() + " view " + TestGame.Field<GameObject>(mv, "_noInternetView").activeSelf);
            } finally { Application.logMessageReceived -= cb; lock (log) foreach (var l in log) _out.WriteLine("  | " + l); }
        }

        [Fact]
        public void ExploreDuel()
        {
            using var game = TestGame.Start();
            var pm = game.Resolve<PopupManager>();
            var mm = game.Resolve<MultiplayerManager>();
            TestGame.Click(TestGame.Find<GameUIView>(), "_mainMenuButton");
            Assert.True(OnlineDuelTests.Until(() => TestGame.Find<MainScreenView>() != null));
            Engine.RunFrames(5);
            pm.CloseAll();
            TestGame.Click(TestGame.Find<MainScreenView>(), "_playWithBotButton");
            TestGame.Click(TestGame.Find<NewNetworkGamePopupView>(), "_randomPlayerButton");
            Assert.True(OnlineDuelTests.Until(() => mm.GetCurrentOnlineGame() != null && mm.GetCurrentOnlineGame().IsPlayerTurn && TestGame.Find<Crossword.Selector.SelectorController>() != null));
            Engine.RunFrames(30);
            var level = game.Resolve<PlayerProfile>().CurrentOnlineLevel;
            string w = level.Words.First(x => !x.IsBonus).Word;
            Engine.InternetReachable = false;
            game.Swipe(w);
            _out.WriteLine("offline swipe " + w + ": popups " + string.Join(",", pm.Windows.Select(x => x.GetType().Name)) + " turn " + mm.GetCurrentOnlineGame().IsPlayerTurn + " pending " + (mm.GetCurrentOnlineGame().PendingRequest != null) + " opened " + string.Join(",", mm.GetCurrentOnlineGame().OpenedWords));
            Engine.InternetReachable = true;
            OnlineDuelTests.Until(() => false, 1.5);
            _out.WriteLine("online: turn " + mm.GetCurrentOnlineGame().IsPlayerTurn + " opened " + string.Join(",", mm.GetCurrentOnlineGame().OpenedWords) + " score " + mm.GetCurrentOnlineGame().PlayerScore);
            game.Swipe(w);
            OnlineDuelTests.Until(() => false, 1.5);
            _out.WriteLine("online swipe: opened " + string.Join(",", mm.GetCurrentOnlineGame()?.OpenedWords ?? new System.Collections.Generic.List<string>()) + " score " + mm.GetCurrentOnlineGame()?.PlayerScore);
        }
    }
}