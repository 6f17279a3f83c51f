using System;
using System.Linq;
using System.Reflection;
using Crossword;
using Services;
using UI.Managers;
using UI.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Jobs
{
    public class BoosterTests
    {
        private readonly ITestOutputHelper _out;
        public BoosterTests(ITestOutputHelper o) { _out = o; }
        static T F<T>(object o, string n) => (T)o.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        string Grid() { var ls = TestGame.Find<CrosswordView>().Content.GetComponentsInChildren<Letter>(); return string.Join(" ", ls.Select(l => (l.IsOpened ? l.Text.ToUpper() : l.IsHintOpened ? l.Text : "."))); }

        [Fact]
        public void Explore()
        {
            using var game = TestGame.Start();
            var p = game.Resolve<PlayerProfile>();
            var ui = TestGame.Find<GameUIView>();
            var pm = game.Resolve<PopupManager>();
            void Press(string b) { F<Button>(ui, b).onClick.Invoke(); Engine.RunFrames(3); }
            string Panel(string n) => F<TMPro.TextMeshProUGUI>(F<BoosterCountPanelView>(ui, n), "_text").text;
            void Dump(string w) => _out.WriteLine($"{w}: grid {Grid()} hinted {p.CurrentLevelProgress.HintedLetters.Count} coins {p.Coins}/{F<TMPro.TextMeshProUGUI>(ui, "_coinsText").text} h {p.BoosterHint}/{Panel("_normalHintPanel")} m {p.BoosterMega}/{Panel("_megaHintPanel")} t {p.BoosterTarget}/{Panel("_targetHintPanel")} popups {string.Join(",", pm.Windows.Select(x => x.GetType().Name))} target {F<GameObject>(ui, "_targetModeHighlight").activeSelf} tip {F<TMPro.TextMeshProUGUI>(ui, "_tooltipText").text}");
            Dump("start");
            Press("_hintButton"); Dump("hint");
            Press("_hintMegaButton"); Dump("mega");
            Press("_arrowButton"); Dump("arrow");
            var cv = TestGame.Find<CrosswordView>();
            var closed = cv.Content.GetComponentsInChildren<Letter>().First(l => !l.IsOpened && !l.IsHintOpened && l.Text != "");
            cv.OnPointerDown(TestGame.Pointer(closed.gameObject)); Engine.RunFrames(3); Dump("tap");
            game.Restart(); p = game.Resolve<PlayerProfile>(); ui = TestGame.Find<GameUIView>(); Dump("restart");
        }
    }
}
