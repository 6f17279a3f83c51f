using Crossword;
using Enums;
using Services;
using UI.Controllers;
using UI.Managers;
using Xunit;

namespace Tests.Jobs
{
    public class StartTests
    {
        [Fact]
        public void NewPlayerBootsIntoTheTutorialAndASecondStartReadsTheSavedProfile()
        {
            using var game = TestGame.Start(tutorialDone: false);
            Assert.Equal(ProjectScenes.Game, game.Resolve<AppSceneManager>().GetCurrentSceneType());
            Assert.NotNull(game.Resolve<DataManager>().SelectedLevel);
            Assert.False(game.Resolve<PlayerProfile>().TutorialFinished);

            var profile = game.Resolve<PlayerProfile>();
            profile.SetTutorialFinished(profile.CurrentLevel);
            game.Restart();

            Assert.True(game.Resolve<PlayerProfile>().TutorialFinished);
            Assert.Equal(ProjectScenes.Game, game.Resolve<AppSceneManager>().GetCurrentSceneType());
        }
    }
}
