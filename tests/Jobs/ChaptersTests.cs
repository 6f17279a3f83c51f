/*
 * Exercises level selection by chapters. From the game UI, the level selector button loads the
 * chapters scene. A tap on a world's chapter opens the select-level popup, and a tap on an opened
 * level there loads the game scene on that level. OpenChapters, TapChapter and Levels wrap these
 * steps, waiting with RunUntil for the scene and then a few frames for its views. Locked entries
 * must leave the scene, the current level and the popup as they were.
 */
using System.Linq;
using Crossword;
using Crossword.Selector;
using Enums;
using Services;
using TMPro;
using UI.Levels;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Jobs
{
    public class ChaptersTests
    {
        internal static WorldView[] OpenChapters(TestGame game)
        {
            TestGame.Click(TestGame.Find<GameUIView>(), "_levelSelectorButton");
            // Waits for the chapters scene view, then two more frames before reading its world
            // views in hierarchy order.
            Assert.True(game.RunUntil(() => TestGame.Find<ChaptersSceneView>() != null));
            Engine.RunFrames(2);
            return TestGame.Find<ChaptersSceneView>().GetComponentsInChildren<WorldView>();
        }

        internal static SelectLevelPopupView TapChapter(WorldView world, int chapter)
        {
            // The click goes to the world view with the chapter view's object as the pointer
            // target. A chapter that opens nothing makes the return value null.
            world.OnPointerClick(TestGame.Pointer(world.GetComponentsInChildren<ChapterView>()[chapter].gameObject));
            Engine.RunFrames(2);
            return TestGame.Find<SelectLevelPopupView>();
        }

        internal static UiLevel[] Levels(SelectLevelPopupView popup) => popup.GetComponentsInChildren<UiLevel>();

        /// <summary>Each level's label and the letters shown under it.</summary>
        private static string Shown(SelectLevelPopupView popup) => string.Join(",", Levels(popup).Select(l =>
            TestGame.Field<TMP_Text>(l, "_levelIndexLabel").text
            + string.Concat(TestGame.Field<Transform>(l, "_content").GetComponentsInChildren<UiLevelText>().Select(t => t.text))));

        private static string Text(object view, string field) => TestGame.Field<TMP_Text>(view, field).text;

        [Fact]
        public void AChapterListsItsLevelsAndAnOpenedOneStartsTheGameOnIt()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            // With OpenedLevelIndex 3, the first chapter's three levels show their words. With the
            // default progress (see the locked test) only level 1 does.
            profile.OpenedLevelIndex = 3;

            var worlds = OpenChapters(game);

            // Meadow spans levels 1-4 and Forest 5-6; of the four chapters only the first is open
            // and named.
            Assert.Equal("Meadow Levels 1-4 | Forest Levels 5-6",
                string.Join(" | ", worlds.Select(w => Text(w, "_worldName") + " " + Text(w, "_chapterLevelsRange"))));
            Assert.Equal("First Steps,Locked,Locked,Locked", string.Join(",",
                worlds.SelectMany(w => w.GetComponentsInChildren<ChapterView>()).Select(c => Text(c, "_chapterName"))));

            var popup = TapChapter(worlds[0], 0);
            // Each entry is the level label followed by the words shown under it.
            Assert.Equal("1eat,2star,3code", Shown(popup));

            // Levels[1] is the second entry, label 2, so the game must load on level 2.
            popup.OnPointerClick(TestGame.Pointer(Levels(popup)[1].gameObject));
            Assert.True(game.RunUntil(() => TestGame.Find<SelectorController>() != null));
            Engine.RunFrames(3);

            // The game scene is loaded, and both the profile and the data manager point at level
            // 2.
            Assert.True(SceneManager.GetSceneByBuildIndex((int)ProjectScenes.Game).isLoaded);
            Assert.Equal(2, profile.CurrentLevel);
            Assert.Equal(2, game.Resolve<DataManager>().SelectedLevel.LevelId);
            Assert.Null(TestGame.Find<SelectLevelPopupView>());
        }

        [Fact]
        public void TheMainMenuButtonOfALevelPickedInTheChaptersShowsTheMenuAndTheChaptersOpenAgain()
        {
            using var game = TestGame.Start();
            var scenes = game.Resolve<UI.Managers.AppSceneManager>();
            // Two passes check that the chapters flow still works after going back through the
            // main menu and starting a level from the menu's progress view.
            for (int pass = 0; pass < 2; pass++)
            {
                var popup = TapChapter(OpenChapters(game)[0], 0);
                popup.OnPointerClick(TestGame.Pointer(Levels(popup)[0].gameObject));
                // Waits until the selector exists and the chapters scene view is gone.
                Assert.True(game.RunUntil(() => TestGame.Find<SelectorController>() != null && TestGame.Find<ChaptersSceneView>() == null));

                TestGame.Click(TestGame.Find<GameUIView>(), "_mainMenuButton");
                Assert.True(game.RunUntil(() => scenes.GetCurrentSceneType() == ProjectScenes.Menu && TestGame.Find<CurrentProgressView>() != null));
                Assert.Null(TestGame.Find<GameUIView>());
                TestGame.Click(TestGame.Find<CurrentProgressView>(), "_startLevelButton");
                Assert.True(game.RunUntil(() => scenes.GetCurrentSceneType() == ProjectScenes.Game && TestGame.Find<GameUIView>() != null));
            }
        }

        [Fact]
        public void LockedLevelsAndChaptersDoNothing()
        {
            using var game = TestGame.Start();
            var worlds = OpenChapters(game);

            var popup = TapChapter(worlds[0], 0);
            // Default progress: only level 1 is open.
            Assert.Equal("1eat,Locked,Locked", Shown(popup));
            // Levels[2] is locked. After ten frames no game scene is loaded, the level stays 1 and
            // the popup remains.
            popup.OnPointerClick(TestGame.Pointer(Levels(popup)[2].gameObject));
            Engine.RunFrames(10);
            Assert.False(SceneManager.GetSceneByBuildIndex((int)ProjectScenes.Game).isLoaded);
            Assert.Equal(1, game.Resolve<PlayerProfile>().CurrentLevel);
            Assert.NotNull(TestGame.Find<SelectLevelPopupView>());

            TestGame.Click(popup, "_closeButton");
            // The popup is closed first. Chapter 1 of the first world is locked, so tapping it
            // opens no popup.
            Assert.Null(TapChapter(worlds[0], 1));
        }
    }
}
