/*
 * Plays level 1 as the tutorial by swiping letters on the wheel and reading the tooltip, the
 * finger animation and the grid. Only the word the tooltip names is accepted, in the order eat,
 * tea, ate. The last word sets TutorialFinished and hides the guide, and the level complete popup
 * then leads to the menu. Quitting mid-way restarts the tutorial from its first word, while a
 * finished tutorial survives a restart and the game goes on to level 2.
 */
using System.Linq;
using Crossword;
using Crossword.Selector;
using Enums;
using Signals;
using TMPro;
using UI.Controllers;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Jobs
{
    public class TutorialTests
    {
        // Level 1 is the tutorial level: it names eat, tea, ate in turn; "at" is its bonus word.
        private static string Tooltip() => TestGame.Field<TMP_Text>(TestGame.Find<GameUIView>(), "_tutorialTooltipText").text;

        /// <summary>
        /// Waits for the level complete popup and runs three more frames before handing it out.
        /// </summary>
        private static LevelCompletePopupView Popup(TestGame game)
        {
            Assert.True(game.RunUntil(() => TestGame.Find<LevelCompletePopupView>() != null));
            Engine.RunFrames(3);
            return TestGame.Find<LevelCompletePopupView>();
        }

        [Fact]
        public void ANewPlayerIsGuidedWordByWordAndTheLastWordEndsTheTutorial()
        {
            using var game = TestGame.Start(tutorialDone: false);
            var profile = game.Resolve<PlayerProfile>();
            var finger = TestGame.Find<GameUIView>().TutorialFingerAnimator;
            var letters = TestGame.Find<SelectorController>().GetLettersForWord("eat");
            Assert.Equal("Swipe to make the word<color=#ff5394> EAT</color>", Tooltip());
            Assert.True(finger.gameObject.activeSelf);
            Assert.False(AppodealAds.Unity.Api.Appodeal.BannerShown);
            // The finger's path shows two dot lines, one between each pair of the word's three
            // letters.
            Assert.Equal(2, TestGame.Field<Transform>(finger, "_linesContent").GetComponentsInChildren<Test.DotLine>().Length);
            // Records the finger's position over 240 frames; every letter of "eat" must lie within
            // 3 units of some recorded point, so the finger passes over each letter.
            var path = Enumerable.Range(0, 240).Select(i =>
            {
                Engine.Frame();
                return finger.transform.position;
            }).ToList();
            Assert.All(letters, l => Assert.Contains(path, p => (p - l.position).magnitude < 3));

            game.Swipe("eat");
            // Grid reads the cells row by row: the three opened letters in capitals, the six
            // hidden ones as '.'.
            Assert.Equal("EAT......", TestGame.Grid());
            // Matching " TEA<" finds the upper-case word just before the closing color tag,
            // without depending on the markup before it.
            Assert.Contains(" TEA<", Tooltip());
            game.Swipe("tea");
            Assert.Contains(" ATE<", Tooltip());
            game.Swipe("ate");
            Assert.True(profile.TutorialFinished);
            Assert.False(TestGame.Field<GameObject>(TestGame.Find<GameUIView>(), "_tutorialTooltip").activeSelf);
            Assert.False(finger.gameObject.activeSelf);

            var popup = Popup(game);
            // The popup of the tutorial level shows the main screen label, and its next button
            // leads to the menu rather than to level 2.
            Assert.True(TestGame.Field<GameObject>(popup, "_mainScreenLabel").activeSelf);
            TestGame.Click(popup, "_nextButton");
            Assert.True(game.RunUntil(() => TestGame.Find<LevelCompletePopupView>() == null));
            Assert.Equal(ProjectScenes.Menu, game.Resolve<AppSceneManager>().GetCurrentSceneType());
        }

        [Fact]
        public void AWordThatIsNotTheNamedOneIsRefusedAndOpensNothing()
        {
            using var game = TestGame.Start(tutorialDone: false);
            // "tea" is a word of the level but not the named one, and "at" is the bonus word; both
            // are refused, so the grid, the collected words and the bonus counter stay empty.
            game.Swipe("tea");
            game.Swipe("at");
            Assert.Equal(".........", TestGame.Grid());
            Assert.Empty(game.Resolve<PlayerProfile>().CurrentLevelProgress.CollectedWords);
            Assert.Equal("0", TestGame.Field<TMP_Text>(TestGame.Find<GameUIView>(), "_bonusWordsCountText").text);
            Assert.Contains(" EAT<", Tooltip());
            game.Swipe("eat");
            Assert.Equal("EAT......", TestGame.Grid());
        }

        [Fact]
        public void QuittingMidwayStartsTheTutorialOverAndTheFinishedOneIsKept()
        {
            using var game = TestGame.Start(tutorialDone: false);
            game.Swipe("eat");
            // Progress inside the tutorial is not kept: after the restart the grid is empty and
            // the tooltip asks for EAT again.
            game.Restart();
            Assert.Equal(".........", TestGame.Grid());
            Assert.Contains(" EAT<", Tooltip());

            LevelCompletedSignal done = null;
            // The handler keeps the last LevelCompletedSignal; if none arrives, done stays null
            // and reading Tutorial throws.
            game.Resolve<SignalBus>().Subscribe<LevelCompletedSignal>(s => done = s);
            foreach (var word in new[] { "eat", "tea", "ate" })
            {
                game.Swipe(word);
            }
            Assert.True(done.Tutorial);
            // Waiting for the popup lets the level's completion finish before the restart.
            Popup(game);

            game.Restart();
            Assert.True(game.Resolve<PlayerProfile>().TutorialFinished);
            Assert.Equal(ProjectScenes.Game, game.Resolve<AppSceneManager>().GetCurrentSceneType());
            Assert.IsType<CrosswordController>(TestGame.Find<Installers.GameInstaller>().GetComponent<SceneContext>().Container.Resolve<ICrosswordController>());
            // The finished tutorial counts as level 1, so the next start opens level 2.
            Assert.Equal(2, game.Resolve<Services.DataManager>().SelectedLevel.LevelId);
        }
    }
}
