using System;
using System.Linq;
using Crossword;
using Crossword.Selector;
using Services;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Jobs
{
    public class PlayLevelTests
    {
        private readonly ITestOutputHelper _out;
        public PlayLevelTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Explore()
        {
            using var game = TestGame.Start();
            var p = game.Resolve<PlayerProfile>();
            var dm = game.Resolve<DataManager>();
            _out.WriteLine($"level {p.CurrentLevel} sel {dm.SelectedLevel.LevelId} coins {p.Coins}");
            var sel = TestGame.Find<SelectorController>();
            _out.WriteLine("wheel: " + string.Join(",", sel.LettersTransform.Select(t => t.GetComponent<LetterButton>().Letter)));
            var letters = TestGame.Find<UI.View.CrosswordView>().Content.GetComponentsInChildren<Letter>();
            _out.WriteLine("letters " + letters.Length);
            game.Swipe("eat");
            _out.WriteLine($"collected {string.Join(",", p.CurrentLevelProgress.CollectedWords)} opened {p.CurrentLevelProgress.OpenedLetters.Count} coins {p.Coins}");
        }
    }
}
