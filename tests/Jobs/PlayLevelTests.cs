/*
 * Plays single levels through the letter wheel and checks the crossword grid, saved progress,
 * coins and the completion signal. TestGame.Grid gives the crossword as one string with one
 * character per cell in row order: a capital letter for an opened cell and a dot otherwise.
 * StartAt sets only CurrentLevel and restarts. Completion is seen by subscribing to
 * LevelCompletedSignal on the SignalBus before the last word is swiped.
 */
using System.Linq;
using Crossword;
using Crossword.Selector;
using Signals;
using UI.View;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Jobs
{
    public class PlayLevelTests
    {
        // Level 1 (3x3): eat 0-2, ate 1,4,7 (golden), tea 2,5,8, bonus "at"; cells 3 and 6 are in no word.
        private static TestGame StartAt(int level)
        {
            var game = TestGame.Start();
            game.Resolve<PlayerProfile>().CurrentLevel = level;
            game.Restart();
            return game;
        }

        [Fact]
        public void SwipedWordsFillTheCrosswordAreSavedAndTheLastOneCompletesTheLevel()
        {
            using var game = TestGame.Start();
            var ui = TestGame.Find<GameUIView>();

            game.Swipe("eat");
            // "eat" opens cells 0 to 2.
            Assert.Equal("EAT......", TestGame.Grid());
            game.Swipe("tae");
            // "tae" is no word of the level, so nothing changes.
            Assert.Equal("EAT......", TestGame.Grid());
            game.Swipe("at");
            // The bonus word raises the bonus counter and opens no cell.
            Assert.Equal("1", TestGame.Field<TMPro.TMP_Text>(ui, "_bonusWordsCountText").text);

            game.Restart();
            var profile = game.Resolve<PlayerProfile>();
            Assert.Equal("EAT......", TestGame.Grid());
            // After the restart the grid, the collected words in their order and the bonus count
            // are all restored.
            Assert.Equal(new[] { "eat", "at" }, profile.CurrentLevelProgress.CollectedWords);
            Assert.Equal("1", TestGame.Field<TMPro.TMP_Text>(TestGame.Find<GameUIView>(), "_bonusWordsCountText").text);

            LevelCompletedSignal done = null;
            game.Resolve<SignalBus>().Subscribe<LevelCompletedSignal>(s => done = s);
            game.Swipe("tea");
            // "tea" leaves "ate" closed, so no completion yet.
            Assert.Null(done);
            game.Swipe("ate");
            // Cells 1, 4, 7 read A, T, E and cells 2, 5, 8 read T, E, A; cells 3 and 6 stay dots.
            Assert.Equal("EAT.TE.EA", TestGame.Grid());
            // Eleven experience for this level with one bonus word found.
            Assert.Equal(11, done.LevelExp);
            Assert.Equal(1, done.LevelBonusWordsFound);
        }

        [Fact]
        public void AGoldenWordPaysOnlyItsClosedCells()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            game.Swipe("eat");
            game.Swipe("ate");
            // "ate" covers cells 1, 4, 7, and "eat" already opened cell 1. Only the 2 closed cells
            // pay: 100 becomes 102.
            Assert.Equal(102, profile.Coins);
            Assert.Equal("102", TestGame.Field<TMPro.TMP_Text>(TestGame.Find<GameUIView>(), "_coinsText").text);
        }

        [Fact]
        public void AWordWhoseCellsOtherWordsOpenedIsCollectedAndCanFinishTheLevel()
        {
            // Level 2 (3 wide): tar 1,4,7; rats 3,6,9,12; star 2,5,8,11 (golden); rat 3,4,5 lies on the three.
            using var game = StartAt(2);
            LevelCompletedSignal done = null;
            game.Resolve<SignalBus>().Subscribe<LevelCompletedSignal>(s => done = s);
            game.Swipe("tar");
            game.Swipe("rats");
            Assert.Null(done);
            game.Swipe("star");
            // After "star", cells 3, 4 and 5 are all open (through "rats", "tar" and "star"), so
            // "rat" is collected without a swipe and the level completes with 14 experience and no
            // bonus.
            Assert.Contains("rat", game.Resolve<PlayerProfile>().CurrentLevelProgress.CollectedWords);
            Assert.Equal(14, done.LevelExp);
            Assert.Equal(0, done.LevelBonusWordsFound);
        }

        [Fact]
        public void AWordFoundAgainShakesAndChangesNothing()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            game.Swipe("eat");
            game.Swipe("at");
            var star = TestGame.Field<Transform>(TestGame.Find<SelectedWordController>(), "_bonusStar");
            // The first cell and the bonus star are the parts whose shake is checked.
            var cell = TestGame.Find<CrosswordView>().Content.GetComponentsInChildren<Letter>()[0];

            game.Swipe("eat");
            game.Swipe("at");
            Engine.RunFrames(5);

            // A shake leaves both rotated away from identity after a few frames.
            Assert.NotEqual(Quaternion.identity, cell.transform.localRotation);
            Assert.NotEqual(Quaternion.identity, star.localRotation);
            // Words, opened letters and coins stay exactly as after the first swipes.
            Assert.Equal(new[] { "eat", "at" }, profile.CurrentLevelProgress.CollectedWords);
            Assert.Equal(3, profile.CurrentLevelProgress.OpenedLetters.Count);
            Assert.Equal(100, profile.Coins);
        }

        [Fact]
        public void DraggingBackOverThePreviousLetterDropsTheLastOne()
        {
            using var game = TestGame.Start();
            var selector = TestGame.Find<SelectorController>();
            // Finds the wheel button showing letter c.
            GameObject B(char c) => selector.LettersTransform.First(t => t.GetComponent<LetterButton>().Letter == c).gameObject;

            selector.OnPointerDown(TestGame.Pointer(B('e')));
            selector.OnDrag(TestGame.Pointer(B('t')));
            // Dragging back onto "e", the letter before "t", drops "t"; then "a" and "t" spell
            // "eat".
            selector.OnDrag(TestGame.Pointer(B('e')));
            selector.OnDrag(TestGame.Pointer(B('a')));
            selector.OnDrag(TestGame.Pointer(B('t')));
            selector.OnPointerUp(TestGame.Pointer(B('t')));
            Engine.RunFrames(3);

            Assert.Equal("EAT......", TestGame.Grid());
        }

        [Fact]
        public void ShuffleMovesTheButtonsAndTheWheelKeepsTheirNewOrder()
        {
            using var game = TestGame.Start();
            var selector = TestGame.Find<SelectorController>();
            var slots = selector.LettersTransform.Select(t => t.localPosition).ToList();

            // Shuffles up to 6 times, because a shuffle can leave "e" first; each shuffle gets 70
            // frames to finish moving.
            for (int i = 0; i < 6 && selector.LettersTransform[0].GetComponent<LetterButton>().Letter == 'e'; i++)
            {
                TestGame.Click(TestGame.Find<GameUIView>(), "_shuffleButton");
                Engine.RunFrames(70);
            }

            var wheel = selector.LettersTransform;
            Assert.NotEqual('e', wheel[0].GetComponent<LetterButton>().Letter);
            // Button i must be sibling i and sit within 0.01 of original slot i: the buttons trade
            // slots and the list reorders to match.
            for (int i = 0; i < wheel.Count; i++)
            {
                Assert.Equal(i, wheel[i].GetSiblingIndex());
                Assert.True((slots[i] - wheel[i].localPosition).magnitude < 0.01f);
            }
            game.Swipe("tea");
            // "tea" opens cells 2, 5, 8 whatever order the wheel is in.
            Assert.Equal("..T..E..A", TestGame.Grid());
        }
    }
}
