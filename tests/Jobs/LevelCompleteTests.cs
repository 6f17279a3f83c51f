using System;
using System.Linq;
using System.Reflection;
using Crossword;
using Enums;
using Services;
using TMPro;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Jobs
{
    public class LevelCompleteTests
    {
        private readonly ITestOutputHelper _out;
        public LevelCompleteTests(ITestOutputHelper o) { _out = o; }

        static T F<T>(object o, string name) { var t = o.GetType(); FieldInfo f = null; while (f == null) { f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public); t = t.BaseType; } return (T)f.GetValue(o); }

        [Fact]
        public void Scratch()
        {
            var sw = new System.IO.StringWriter();
            var old = Console.Out;
            Console.SetOut(sw);
            try
            {
                using var game = TestGame.Start();
                var profile = game.Resolve<PlayerProfile>();
                for (int round = 0; round < 5; round++)
                {
                    var level = game.Resolve<DataManager>().SelectedLevel;
                    Console.WriteLine($"### playing level {level.LevelId} profile level {profile.CurrentLevel} hooray {TestGame.Find<HoorayPopupView>() != null}");
                    foreach (var w in level.Words.Where(w => !w.IsBonus))
                    {
                        if (TestGame.Find<LevelCompletePopupView>() == null && !profile.CurrentLevelProgress.CollectedWords.Contains(w.Word)) game.Swipe(w.Word);
                    }
                    bool ok = game.RunUntil(() => TestGame.Find<LevelCompletePopupView>() != null, 100000);
                    game.RunUntil(() => false, 30);
                    var v = TestGame.Find<LevelCompletePopupView>();
                    foreach (var n in new[]{"_expRewardText","_coinsText","_bonusWordsText","_completedLevelText","_levelText","_rewardProgressText","_giftAmountText"}) Console.WriteLine("### " + n + "=" + F<TextMeshProUGUI>(v, n).text);
                    foreach (var n in new[]{"_nextLevelLabel","_mainScreenLabel","_gift","_levelUp","_rewardProgress", "_coinsGift", "_hint1Gift"}) Console.WriteLine("### " + n + "=" + F<GameObject>(v, n).activeSelf);
                    Console.WriteLine("### scene " + game.Resolve<AppSceneManager>().GetCurrentSceneType() + " level " + profile.CurrentLevel + " exp " + profile.Experience + " lvl " + profile.Level + " coins " + profile.Coins + " hints " + profile.BoosterHint + "/" + profile.BoosterTarget + "/" + profile.BoosterMega + " menu " + (TestGame.Find<MainScreenView>() != null) + " gameui " + (TestGame.Find<GameUIView>() != null));
                    F<Button>(v, "_nextButton").onClick.Invoke();
                    game.RunUntil(() => false, 60);
                    Console.WriteLine("### after next: scene " + game.Resolve<AppSceneManager>().GetCurrentSceneType() + " popup " + (TestGame.Find<LevelCompletePopupView>() != null));
                    F<Button>(TestGame.Find<CurrentProgressView>(), "_startLevelButton").onClick.Invoke();
                    game.RunUntil(() => TestGame.Find<GameUIView>() != null && game.Resolve<AppSceneManager>().GetCurrentSceneType() == ProjectScenes.Game, 1000);
                    game.RunUntil(() => false, 30);
                }
            }
            finally
            {
                Console.SetOut(old);
                _out.WriteLine(sw.ToString());
            }
        }
    }
}
