/*
 * Drives the level-complete flow end to end. StartAt puts the profile on a chosen level and
 * restarts. Solve swipes every non-bonus word not yet collected and returns the popup, and
 * NextLevel goes from that popup back through the menu into the next level. The facts check
 * experience and rank-ups, coin payouts, chapter gifts, the one-off rating request and the
 * world-unlock popup, each against both the profile and the popup. Popup texts and toggles are
 * read by private field name, so renaming a serialized field breaks these tests.
 */
using System.Linq;
using Crossword;
using Crossword.Selector;
using Enums;
using Services;
using TMPro;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    public class LevelCompleteTests
    {
        // Worlds: 1 = chapters {1,2,3} (gift 50 coins), {4} (2 hints); 2 = {5} (1 target hint), {6} (1 mega hint).
        // Ranks at 0/20/50/100/200 experience; a chapter's last level pays 20 coins, a world's last 50 more.
        private static string Text(object view, string field) => TestGame.Field<TMP_Text>(view, field).text;

        /// <summary>
        /// Reads activeSelf only, so a child stays "shown" even when a parent above it is hidden.
        /// </summary>
        private static bool Shown(object view, string field) => TestGame.Field<GameObject>(view, field).activeSelf;

        private static TestGame StartAt(int level)
        {
            var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            // Both the current level and the opened index are set, so the level counts as newly
            // reached rather than replayed; Restart then reloads the game with them.
            profile.CurrentLevel = profile.OpenedLevelIndex = level;
            game.Restart();
            return game;
        }

        /// <summary>Swipes the level's words still closed and waits for the popup (1.5 s after the last one).</summary>
        private static LevelCompletePopupView Solve(TestGame game)
        {
            var profile = game.Resolve<PlayerProfile>();
            // Bonus words are left out because the level completes without them. The list is
            // copied with ToList before any swiping begins.
            foreach (var word in game.Resolve<DataManager>().SelectedLevel.Words.Where(w => !w.IsBonus).Select(w => w.Word).ToList())
            {
                // Words the test already swiped are skipped, because swiping a found word again
                // only shakes it and changes nothing.
                if (!profile.CurrentLevelProgress.CollectedWords.Contains(word))
                {
                    game.Swipe(word);
                }
            }
            // The popup comes some time after the last word, so the test polls for it; the few
            // extra frames let it settle before its fields are read.
            Assert.True(game.RunUntil(() => TestGame.Find<LevelCompletePopupView>() != null));
            Engine.RunFrames(3);
            return TestGame.Find<LevelCompletePopupView>();
        }

        /// <summary>
        /// The gift shows later than the popup itself, so chapter-end checks must wait for it
        /// before reading gift texts.
        /// </summary>
        private static void WaitGift(TestGame game, LevelCompletePopupView popup) =>
            Assert.True(game.RunUntil(() => Shown(popup, "_gift")));

        /// <summary>The popup's next-level button, then the menu's start button.</summary>
        private static void NextLevel(TestGame game, LevelCompletePopupView popup)
        {
            TestGame.Click(popup, "_nextButton");
            // The popup must be gone before the menu's start button is clicked.
            Assert.True(game.RunUntil(() => TestGame.Find<LevelCompletePopupView>() == null));
            TestGame.Click(TestGame.Find<CurrentProgressView>(), "_startLevelButton");
            // The level counts as loaded once a SelectorController exists; five more frames let
            // the wheel finish setting up.
            Assert.True(game.RunUntil(() => TestGame.Find<SelectorController>() != null));
            Engine.RunFrames(5);
        }

        [Fact]
        public void SolvedLevelsPayTheirRewardsLeadToTheNextLevelAndTheChapterEndGivesItsGift()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            // "at" is level 1's bonus word, so the popup reports one bonus word.
            game.Swipe("at");
            var popup = Solve(game);
            // The popup's coin text (102) differs from the profile's coins (104, checked below);
            // both values are pinned.
            Assert.Equal(("11", "102", "1"), (Text(popup, "_expRewardText"), Text(popup, "_coinsText"), Text(popup, "_bonusWordsText")));
            Assert.Equal("1/3", Text(popup, "_rewardProgressText"));
            Assert.False(Shown(popup, "_levelUp") || Shown(popup, "_gift") || Shown(popup, "_mainScreenLabel"));
            // Experience 11 is below the rank-2 threshold of 20, so the rank stays 1 while the
            // current level moves on to 2.
            Assert.Equal((11, 1, 104, 2), (profile.Experience, profile.Level, profile.Coins, profile.CurrentLevel));
            // The popup is shown over the menu scene: the game UI is already gone and the main
            // screen exists.
            Assert.Equal(ProjectScenes.Menu, game.Resolve<AppSceneManager>().GetCurrentSceneType());
            Assert.Null(TestGame.Find<GameUIView>());
            Assert.NotNull(TestGame.Find<MainScreenView>());

            NextLevel(game, popup);
            Assert.Equal(2, game.Resolve<DataManager>().SelectedLevel.LevelId);
            popup = Solve(game);
            // Level 2 pays 14 experience: 11 + 14 = 25 crosses 20, which gives rank 2 and the
            // level-up panel.
            Assert.Equal((25, 2), (profile.Experience, profile.Level));
            Assert.True(Shown(popup, "_levelUp"));
            Assert.Equal("2", Text(popup, "_levelText"));

            NextLevel(game, popup);
            Assert.Equal(3, game.Resolve<DataManager>().SelectedLevel.LevelId);
            // Hints are recorded to prove that chapter 1's gift is coins only.
            int hints = profile.BoosterHint;
            popup = Solve(game);
            WaitGift(game, popup);
            Assert.Equal(("3/3", "+50"), (Text(popup, "_rewardProgressText"), Text(popup, "_giftAmountText")));
            Assert.True(Shown(popup, "_coinsGift"));
            // Level 3 ends chapter 1, so the profile holds the popup's coins plus 20 for the
            // chapter's last level plus the 50-coin gift; a text of 130 would mean 200 in the
            // profile.
            Assert.Equal(int.Parse(Text(popup, "_coinsText")) + 20 + 50, profile.Coins);
            Assert.Equal((hints, 4), (profile.BoosterHint, profile.CurrentLevel));
        }

        [Fact]
        public void EachChapterGivesItsGiftKindButAReplayedLevelGivesNone()
        {
            // Starting at 4 skips chapter 1. Levels 4, 5 and 6 then each close a chapter in turn:
            // world 1's {4}, then world 2's {5} and {6}.
            using var game = StartAt(4);
            var profile = game.Resolve<PlayerProfile>();
            var before = (profile.BoosterHint, profile.BoosterTarget, profile.BoosterMega);
            var popup = Solve(game);
            WaitGift(game, popup);
            // Chapter {4} turns on the first hint gift, not the coin one.
            Assert.True(Shown(popup, "_hint1Gift") && !Shown(popup, "_coinsGift"));
            NextLevel(game, popup);
            popup = Solve(game);
            WaitGift(game, popup);
            Assert.True(Shown(popup, "_hint2Gift"));
            NextLevel(game, popup);
            popup = Solve(game);
            WaitGift(game, popup);
            Assert.True(Shown(popup, "_hint3Gift"));
            // Totals over the three chapters: +2 hints, +1 target and +1 mega.
            Assert.Equal((before.BoosterHint + 2, before.BoosterTarget + 1, before.BoosterMega + 1),
                (profile.BoosterHint, profile.BoosterTarget, profile.BoosterMega));

            // Only CurrentLevel goes back, and the opened index stays past 3, so level 3 is now a
            // replay.
            profile.CurrentLevel = 3;
            game.Restart();
            profile = game.Resolve<PlayerProfile>();
            popup = Solve(game);
            // There is no event to wait on, so 30 frames are run before checking that neither the
            // gift nor the reward progress appears.
            Engine.RunFrames(30);
            Assert.False(Shown(popup, "_gift") || Shown(popup, "_rewardProgress"));
            // A replay still pays the chapter's last-level 20 coins, but not the 50-coin gift.
            Assert.Equal(int.Parse(Text(popup, "_coinsText")) + 20, profile.Coins);
        }

        [Fact]
        public void ExperienceRaisesTheRankUpToTheTopAndTheTwentiethWinAsksForARating()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            (profile.Experience, profile.Level, profile.PveWinCount) = (195, 4, 19);
            var popup = Solve(game);
            // Without its bonus word, level 1 pays 9 here (11 in the first test): 195 + 9 = 204
            // reaches 200, which is rank 5, the top.
            Assert.Equal((204, 5), (profile.Experience, profile.Level));
            Assert.True(Shown(popup, "_levelUp"));
            Assert.Equal("5", Text(popup, "_levelText"));
            // At the top rank the experience bar is drawn full.
            Assert.Equal(1f, TestGame.Field<UnityEngine.UI.Image>(popup, "_expBar").fillAmount);
            // The twentieth win opens exactly one URL, the store page built from this app's
            // identifier.
            Assert.Equal("market://details?id=" + Application.identifier, Engine.OpenedUrls.Single());
        }

        [Fact]
        public void OnlyTheFirstStartInAHigherWorldOpensTheHoorayPopup()
        {
            using var game = StartAt(4);
            // Level 4 is still in world 1, so no hooray popup.
            Assert.Null(TestGame.Find<HoorayPopupView>());

            var profile = game.Resolve<PlayerProfile>();
            // Level 5 is the first level of world 2; after the restart the popup names that world.
            profile.CurrentLevel = 5;
            game.Restart();
            var hooray = TestGame.Find<HoorayPopupView>();
            Assert.Equal("World 2 is open!", Text(hooray, "_secondDescriptionText"));
            TestGame.Click(hooray, "_okButton");
            Assert.Null(TestGame.Find<HoorayPopupView>());

            game.Restart();
            // After OK, UnlockWorld records 2, so the following start does not show the popup
            // again.
            Assert.Equal(2, game.Resolve<PlayerProfile>().UnlockWorld);
            Assert.Null(TestGame.Find<HoorayPopupView>());
        }
    }
}
