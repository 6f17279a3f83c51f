/*
 * Covers the menu reached from the game screen: the profile header and progress card, the daily
 * coin reward and its doubled form, popups opened through PopupManager, and the start button back
 * into a level. ToMenu waits for sign-in before leaving the game screen and for the header
 * afterwards. Each test forces the daily reward due by setting DailyDate a day back before going
 * there. Views are read by private field name through TestGame helpers.
 */
using System;
using Crossword;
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
    public class MainMenuTests
    {
        /// <summary>Once signed in (the server's name is in), the game screen's main-menu button.</summary>
        internal static void ToMenu(TestGame game)
        {
            // Sign-in must finish first, so the header's name checks see the signed-in value.
            Assert.True(game.RunUntil(() => !string.IsNullOrEmpty(game.Resolve<PlayerProfile>().UserId)));
            TestGame.Click(TestGame.Find<GameUIView>(), "_mainMenuButton");
            Assert.True(game.RunUntil(() => game.Resolve<AppSceneManager>().GetCurrentSceneType() == ProjectScenes.Menu
                                            && TestGame.Find<ProfileView>() != null));
            // A few frames let the menu finish opening, so the daily popup can be found straight
            // after.
            Engine.RunFrames(5);
        }

        private static string Text(object view, string field) => TestGame.Field<TMP_Text>(view, field).text;

        private static DailyRewardPopupView Daily() => TestGame.Find<DailyRewardPopupView>();

        /// <summary>
        /// The reward text has a leading plus sign and maybe spaces, which are stripped before
        /// parsing: "+25" gives 25.
        /// </summary>
        private static int ShownReward() => int.Parse(Text(Daily(), "_rewardText").TrimStart('+', ' '));

        [Fact]
        public void MenuShowsProgressAndHeaderPaysTheDailyRewardAndStartsTheCurrentLevel()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            profile.CurrentLevel = 5;
            // A date one day back makes today's reward due.
            profile.DailyDate = DateTime.UtcNow.AddDays(-1);
            ToMenu(game);

            var progress = TestGame.Find<CurrentProgressView>();
            // For level 5 the card shows world title "Forest", chapter "1" and level "5".
            Assert.Equal(("Forest", "1", "5"), (Text(progress, "_worldTitleText"), Text(progress, "_chapterText"), Text(progress, "_levelText")));
            var header = TestGame.Find<ProfileView>();
            Assert.Equal(profile.Name, Text(header, "_nameText"));

            int coins = profile.Coins;
            int reward = ShownReward();
            // The amount must be a multiple of 5 from 15 to 55.
            Assert.InRange(reward, 15, 55);
            Assert.Equal(0, reward % 5);
            TestGame.Click(Daily(), "_collectButton");
            Assert.Null(Daily());
            // Collecting closes the popup and adds exactly the shown amount, and the header's coin
            // text follows the profile.
            Assert.Equal(coins + reward, profile.Coins);
            Assert.Equal(profile.Coins.ToString(), Text(header, "_coinsText"));

            TestGame.Click(header, "_shopButton");
            // The header's shop button makes the shop the current popup; CloseAll clears it before
            // the next check.
            Assert.IsType<ShopPopupView>(game.Resolve<PopupManager>().GetCurrentPopupView);
            game.Resolve<PopupManager>().CloseAll();
            // A popup opened by its resource name (the escape window's way) is a copy in the popup layer.
            var byName = game.Resolve<PopupManager>().OpenWindow("OopsPopupView");
            Assert.Same(game.Resolve<PopupManager>().transform, byName.transform.parent);
            byName.Close();
            // Closing that copy leaves no windows counted as open.
            Assert.Equal(0, game.Resolve<PopupManager>().GetOpenedWindowsCount());

            TestGame.Click(progress, "_startLevelButton");
            Assert.True(game.RunUntil(() => game.Resolve<AppSceneManager>().GetCurrentSceneType() == ProjectScenes.Game));
            // The start button loads the game scene on the profile's current level, 5.
            Assert.Equal(5, game.Resolve<DataManager>().SelectedLevel.LevelId);
        }

        [Fact]
        public void DailyRewardNeedsASessionBehindAndOpensOnceADay()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            profile.DailyDate = DateTime.UtcNow.AddDays(-1);
            // A session count of 0 means no earlier session.
            profile.SessionCount = 0;
            ToMenu(game);
            // No session yet: the day is used up without a popup.
            Assert.Null(Daily());
            // The day is marked as used (DailyDate is today) even though no popup appeared.
            Assert.Equal(DateTime.UtcNow.Date, profile.DailyDate.Date);

            profile.DailyDate = DateTime.UtcNow.AddDays(-1);
            // The restart counts one session, so with the date put back a day the popup now opens.
            game.Restart();
            ToMenu(game);
            TestGame.Click(Daily(), "_collectButton");

            game.Restart();
            ToMenu(game);
            // The reward was collected today, so a further start on the same day shows none.
            Assert.Null(Daily());
        }

        [Fact]
        public void X2PaysTwiceAfterTheVideoAndDoesNothingWithAdsOff()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            profile.DailyDate = DateTime.UtcNow.AddDays(-1);
            // With ads off the video behind x2 cannot play.
            profile.ADSEnabled = false;
            ToMenu(game);
            int coins = profile.Coins;
            int reward = ShownReward();

            TestGame.Click(Daily(), "_x2Button");
            Assert.NotNull(Daily());
            // With ads off, x2 leaves the popup open and the coins unchanged.
            Assert.Equal(coins, profile.Coins);

            profile.ADSEnabled = true;
            TestGame.Click(Daily(), "_x2Button");
            Engine.RunFrames(5);
            Assert.Null(Daily());
            // With ads on, the video runs over a few frames; then the popup closes and pays twice
            // the shown amount, so a shown 25 adds 50.
            Assert.Equal(coins + 2 * reward, profile.Coins);
        }
    }
}
