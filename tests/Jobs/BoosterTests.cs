/*
 * Checks the hint boosters end to end. Each test starts the game through TestGame, then either
 * presses game UI buttons by their field names or calls the scene's crossword controller directly.
 * It then compares the player profile, the booster panels' text and the grid string. Going by
 * these asserts, in that string a capital is a letter found by a swipe, a lowercase letter is a
 * hinted one, and '.' is a closed cell or a cell of no word. StartWith sets hints and coins on the
 * profile before the level is restarted.
 */
using System.Linq;
using Crossword;
using Enums;
using Installers;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Jobs
{
    public class BoosterTests
    {
        // Level 1 has 7 word cells (3 and 6 are in no word); the base profile owns 3 hints, 1 mega,
        // 2 targets and 100 coins; prices: hint 25, target 50, mega 100.
        private static string Panel(GameUIView ui, string panel) =>
            TestGame.Field<TMPro.TMP_Text>(TestGame.Field<BoosterCountPanelView>(ui, panel), "_text").text;

        /// <summary>
        /// The index counts the crossword content's Letter children in hierarchy order.
        /// </summary>
        private static Letter Cell(int index) => TestGame.Find<CrosswordView>().Content.GetComponentsInChildren<Letter>()[index];

        private static void Tap(Letter cell)
        {
            // Taps go through the crossword view's pointer-down handler, as a player's would, and
            // the three frames let the view react before the test reads any state.
            TestGame.Find<CrosswordView>().OnPointerDown(TestGame.Pointer(cell.gameObject));
            Engine.RunFrames(3);
        }

        /// <summary>
        /// Resolves the controller from the container of the SceneContext on the GameInstaller
        /// object, not through game.Resolve.
        /// </summary>
        private static ICrosswordController Crossword() =>
            TestGame.Find<GameInstaller>().GetComponent<SceneContext>().Container.Resolve<ICrosswordController>();

        private static TestGame StartWith(int hints, int coins)
        {
            var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            // The values are set before Restart so that the restarted level starts with them.
            profile.BoosterHint = hints;
            profile.Coins = coins;
            game.Restart();
            return game;
        }

        [Fact]
        public void HintMegaHintAndTargetHintShowLettersSpendBoostersAndComeBackAfterARestart()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            var ui = TestGame.Find<GameUIView>();

            TestGame.Click(ui, "_hintButton");
            // One hint opens one closed cell and uses an owned booster, so the panel goes from 3
            // to 2.
            Assert.Equal(1, TestGame.Grid().Count(char.IsLower));
            Assert.Equal("2", Panel(ui, "_normalHintPanel"));

            TestGame.Click(ui, "_hintMegaButton");
            Assert.Equal(6, TestGame.Grid().Count(char.IsLower));
            // Mega opened five more cells (1 + 5 = 6 lowercase) with the only owned mega. With
            // none left, the panel shows the coin price instead of a count.
            Assert.Equal("<sprite=0>100", Panel(ui, "_megaHintPanel"));

            TestGame.Click(ui, "_arrowButton");
            Assert.True(TestGame.Field<GameObject>(ui, "_targetModeHighlight").activeSelf);
            // Picks the first index that lies in a word (3 and 6 are excluded) and is still '.',
            // that is, still closed.
            var closed = Enumerable.Range(0, 9).First(i => i != 3 && i != 6 && TestGame.Grid()[i] == '.');
            Tap(Cell(closed));
            // The target hint opens exactly that cell, so all 7 word cells are now open, and
            // target mode ends after one use.
            Assert.Equal(7, TestGame.Grid().Count(char.IsLower));
            Assert.Equal("1", Panel(ui, "_targetHintPanel"));
            Assert.False(TestGame.Field<GameObject>(ui, "_targetModeHighlight").activeSelf);
            // Every booster came from stock (3-1, 1-1, 2-1), so the 100 coins are untouched.
            Assert.Equal(new[] { 2, 0, 1, 100 }, new[] { profile.BoosterHint, profile.BoosterMega, profile.BoosterTarget, profile.Coins });

            game.Restart();
            // After a restart the hinted letters come back from the saved level progress, and all
            // 7 word cells show lowercase again.
            Assert.Equal("eat.te.ea", TestGame.Grid());
            Assert.Equal(7, game.Resolve<PlayerProfile>().CurrentLevelProgress.HintedLetters.Count);
        }

        [Fact]
        public void AnOwnedBoosterIsTakenFirstThenCoinsAndWithNeitherTheShopOpens()
        {
            using var game = StartWith(hints: 1, coins: 30);
            var profile = game.Resolve<PlayerProfile>();
            var ui = TestGame.Find<GameUIView>();

            TestGame.Click(ui, "_hintButton");
            // The owned hint is spent first, and coins stay at 30.
            Assert.Equal((0, 30), (profile.BoosterHint, profile.Coins));
            TestGame.Click(ui, "_hintButton");
            // With no hint left, the next one costs 25: 30 - 25 = 5. The panel switches to the
            // price.
            Assert.Equal(5, profile.Coins);
            Assert.Equal("5", TestGame.Field<TMPro.TMP_Text>(ui, "_coinsText").text);
            Assert.Equal("<sprite=0>25", Panel(ui, "_normalHintPanel"));

            TestGame.Click(ui, "_hintButton");
            // 5 coins is less than 25, so the shop popup opens on top and no letter is opened;
            // only the 2 hinted before remain.
            Assert.IsType<ShopPopupView>(game.Resolve<PopupManager>().Windows.Last());
            Assert.Equal(5, profile.Coins);
            Assert.Equal(2, TestGame.Grid().Count(char.IsLower));
        }

        [Fact]
        public void WithTooFewCoinsAHintIsNotGivenAndNothingIsCharged()
        {
            using var game = StartWith(hints: 0, coins: 10);
            // Since 10 < 25, the controller answers NotEnoughCoins and leaves the coins and the
            // all-closed grid as they were.
            Assert.Equal(UseBoosterResponses.NotEnoughCoins, Crossword().UseBooster(BoostersType.Hint));
            Assert.Equal(10, game.Resolve<PlayerProfile>().Coins);
            Assert.Equal(".........", TestGame.Grid());
        }

        [Fact]
        public void AnOpenedTargetCellIsWrongAndCostsNothing()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            var ui = TestGame.Find<GameUIView>();
            game.Swipe("eat");

            TestGame.Click(ui, "_arrowButton");
            // Cell 0 was opened by the swipe, so the tap leaves target mode without spending the
            // target or coins, and it adds no hinted letter.
            Tap(Cell(0));
            Assert.False(TestGame.Field<GameObject>(ui, "_targetModeHighlight").activeSelf);
            Assert.Equal((2, 100), (profile.BoosterTarget, profile.Coins));
            Assert.Empty(profile.CurrentLevelProgress.HintedLetters);

            // Setting that cell as the target directly gives the controller's own answer for it.
            Crossword().SetTargetLetter(Cell(0));
            Assert.Equal(UseBoosterResponses.WrongTargetLetter, Crossword().UseBooster(BoostersType.TargetHint));
        }

        [Fact]
        public void AGridWithNoClosedLetterGivesNoMoreLettersBeforeAnyCharge()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            game.Swipe("eat");
            game.Swipe("ate");
            TestGame.Click(TestGame.Find<GameUIView>(), "_hintMegaButton");
            // The swipes found both words and mega opened the remaining cells as lowercase, so no
            // closed word cell is left.
            Assert.Equal("EAT.Te.Ea", TestGame.Grid());

            var before = (profile.BoosterHint, profile.BoosterMega, profile.Coins);
            // The check comes before any charge, so hint, mega and coin counts are unchanged.
            Assert.Equal(UseBoosterResponses.NoMoreLetters, Crossword().UseBooster(BoostersType.Hint));
            Assert.Equal(before, (profile.BoosterHint, profile.BoosterMega, profile.Coins));
        }
    }
}
