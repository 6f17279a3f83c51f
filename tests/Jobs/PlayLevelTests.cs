using System;
using System.Linq;
using Crossword;
using Crossword.Selector;
using Services;
using Signals;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Zenject;

namespace Tests.Jobs
{
    public class PlayLevelTests
    {
        private readonly ITestOutputHelper _out;
        public PlayLevelTests(ITestOutputHelper o) { _out = o; }

        string Grid() { var ls = TestGame.Find<UI.View.CrosswordView>().Content.GetComponentsInChildren<Letter>(); return string.Join(" ", ls.Select(l => (l.IsOpened ? l.Text.ToUpper() : l.IsHintOpened ? l.Text : ".") )); }

        [Fact]
        public void Explore()
        {
            using var game = TestGame.Start();
            var p = game.Resolve<PlayerProfile>();
            var dm = game.Resolve<DataManager>();
            LevelCompletedSignal got = null;
            game.Resolve<SignalBus>().Subscribe<LevelCompletedSignal>(s => got = s);
            var ui = TestGame.Find<UI.View.GameUIView>();
            Func<string, string> txt = n => ((TMPro.TMP_Text)typeof(UI.View.GameUIView).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui)).text;
            void Dump(string w) => _out.WriteLine($"{w}: grid {Grid()} coll {string.Join(",", p.CurrentLevelProgress.CollectedWords)} opened {p.CurrentLevelProgress.OpenedLetters.Count} coins {p.Coins} ui coins {txt("_coinsText")} bonus {txt("_bonusWordsCountText")} sig {got?.LevelExp}/{got?.LevelBonusWordsFound}");
            Dump("start");
            var sel = TestGame.Find<SelectorController>();
            string Wheel() => string.Join(" ", sel.LettersTransform.Select(t => t.GetComponent<LetterButton>().Letter + "@" + t.localPosition.x.ToString("0") + "," + t.localPosition.y.ToString("0") + "#" + t.GetSiblingIndex() + (t.parent == null ? "" : t.parent.name)));
            _out.WriteLine("wheel " + Wheel());
            var btns = sel.LettersTransform.Select(t => t.gameObject).ToList();
            sel.OnPointerDown(TestGame.Pointer(btns[0])); sel.OnDrag(TestGame.Pointer(btns[1]));
            var swc = TestGame.Find<SelectedWordController>();
            var lr = TestGame.Find<UnityEngine.UI.Extensions.UILineRenderer>();
            _out.WriteLine($"drag: word '{((TMPro.TMP_Text)typeof(SelectedWordController).GetField("_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(swc)).text}' line {lr.enabled} {lr.Points.Length} states {string.Join(",", btns.Select(b => b.GetComponent<LetterButton>().SelectingState))}");
            sel.OnDrag(TestGame.Pointer(btns[0]));
            _out.WriteLine($"back: line {lr.Points.Length} states {string.Join(",", btns.Select(b => b.GetComponent<LetterButton>().SelectingState))}");
            sel.OnPointerUp(TestGame.Pointer(btns[0]));
            _out.WriteLine($"up: line {lr.enabled} states {string.Join(",", btns.Select(b => b.GetComponent<LetterButton>().SelectingState))}");
            var shuf = (UnityEngine.UI.Button)typeof(UI.View.GameUIView).GetField("_shuffleButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui);
            shuf.onClick.Invoke(); Engine.RunFrames(20); _out.WriteLine("mid " + Wheel());
            Engine.RunFrames(60); _out.WriteLine("after " + Wheel());
            game.Swipe("eat"); Dump("eat");
            game.Swipe("ate"); Dump("ate");
            game.Swipe("at"); Dump("at");
            game.Swipe("tae"); Dump("tae");
            game.Swipe("eat"); Engine.RunFrames(10);
            var ls = TestGame.Find<UI.View.CrosswordView>().Content.GetComponentsInChildren<Letter>();
            _out.WriteLine("rot " + string.Join(",", ls.Select(l => l.transform.localRotation.eulerAngles.z)));
            game.Restart(); p = game.Resolve<PlayerProfile>(); Dump("restart");
            game.Resolve<SignalBus>().Subscribe<LevelCompletedSignal>(s => got = s);
            game.Swipe("tea"); Dump("tea");
        }
    }
}
