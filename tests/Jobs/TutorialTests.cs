using System;
using System.Linq;
using System.Reflection;
using Crossword;
using Enums;
using Services;
using TMPro;
using UI.Controllers;
using UI.Managers;
using UI.View;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Jobs
{
    public class TutorialTests
    {
        private readonly ITestOutputHelper _out;
        public TutorialTests(ITestOutputHelper o) { _out = o; }

        static T F<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        [Fact]
        public void Scratch()
        {
            var sw = new System.IO.StringWriter();
            var old = Console.Out;
            Console.SetOut(sw);
            try
            {
                using var game = TestGame.Start(tutorialDone: false);
                var ui = TestGame.Find<GameUIView>();
                var profile = game.Resolve<PlayerProfile>();
                Console.WriteLine("### tooltip: " + F<TextMeshProUGUI>(ui, "_tutorialTooltipText").text + " active=" + F<GameObject>(ui, "_tutorialTooltip").activeSelf);
                Console.WriteLine("### finger active: " + ui.TutorialFingerAnimator.gameObject.activeSelf);
                Console.WriteLine("### lines: " + F<Transform>(ui.TutorialFingerAnimator, "_linesContent").childCount);
                game.Swipe("tea");
                Console.WriteLine("### after tea: " + string.Join(",", profile.CurrentLevelProgress.CollectedWords));
                game.Swipe("eat");
                Console.WriteLine("### after eat: " + string.Join(",", profile.CurrentLevelProgress.CollectedWords) + " tooltip " + F<TextMeshProUGUI>(ui, "_tutorialTooltipText").text);
                game.Swipe("tea");
                game.Swipe("ate");
                Console.WriteLine("### after all: " + string.Join(",", profile.CurrentLevelProgress.CollectedWords) + " finished=" + profile.TutorialFinished);
                var t0 = DateTime.Now;
                bool ok = game.RunUntil(() => TestGame.Find<UI.View.Popups.LevelCompletePopupView>() != null, 100000);
                Console.WriteLine("### popup " + ok + " after " + (DateTime.Now - t0).TotalMilliseconds);
                game.RunUntil(() => false, 30);
                var v = TestGame.Find<UI.View.Popups.LevelCompletePopupView>();
                foreach (var n in new[]{"_expRewardText","_coinsText","_bonusWordsText","_completedLevelText","_levelText","_rewardProgressText","_giftAmountText"}) Console.WriteLine("### " + n + "=" + F<TextMeshProUGUI>(v, n).text);
                foreach (var n in new[]{"_nextLevelLabel","_mainScreenLabel","_gift","_levelUp","_rewardProgress"}) Console.WriteLine("### " + n + "=" + F<GameObject>(v, n).activeSelf);
                Console.WriteLine("### scene " + game.Resolve<AppSceneManager>().GetCurrentSceneType() + " level " + profile.CurrentLevel + " exp " + profile.Experience + " lvl " + profile.Level + " coins " + profile.Coins);
                F<UnityEngine.UI.Button>(v, "_nextButton").onClick.Invoke();
                game.RunUntil(() => false, 100);
                Console.WriteLine("### after next: scene " + game.Resolve<AppSceneManager>().GetCurrentSceneType() + " popup " + (TestGame.Find<UI.View.Popups.LevelCompletePopupView>() != null));
                game.Restart();
                Console.WriteLine("### restarted scene " + game.Resolve<AppSceneManager>().GetCurrentSceneType() + " finished " + game.Resolve<PlayerProfile>().TutorialFinished);
            }
            finally
            {
                Console.SetOut(old);
                _out.WriteLine(sw.ToString());
            }
        }
    }
}
