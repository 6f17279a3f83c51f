/*
 * Checks the first boot of a new player and a second start on the same data. The first boot lands
 * in the game scene on level 1 with the tutorial controller; after the tutorial is marked finished
 * and the game restarted, the saved coins and the finished flag come back, the regular controller
 * is used and the saved server address is replaced by the configured one. Controller resolves
 * ICrosswordController from the game scene's own container, not from the project container that
 * Resolve uses.
 */
using Crossword;
using Enums;
using Services;
using UI.Controllers;
using UI.Managers;
using Xunit;
using Zenject;

namespace Tests.Jobs
{
    public class StartTests
    {
        private static ICrosswordController Controller() =>
            TestGame.Find<Installers.GameInstaller>().GetComponent<SceneContext>().Container.Resolve<ICrosswordController>();

        [Fact]
        public void NewPlayerBootsIntoTheTutorialAndASecondStartReadsTheSavedProfile()
        {
            using var game = TestGame.Start(tutorialDone: false);
            Assert.Equal(ProjectScenes.Game, game.Resolve<AppSceneManager>().GetCurrentSceneType());
            Assert.Equal(1, game.Resolve<DataManager>().SelectedLevel.LevelId);
            Assert.IsType<TutorialCrosswordController>(Controller());

            var profile = game.Resolve<PlayerProfile>();
            // Marks the tutorial done without playing it, the same way TestGame.Start does when
            // tutorialDone is true.
            profile.SetTutorialFinished(profile.CurrentLevel);
            profile.Coins = 77;
            // The saved address differs from the configured one; after the restart the profile
            // holds GameParameters.ServerUrl again.
            profile.ServerUrl = "https://old-server.example/";
            game.Restart();

            Assert.True(game.Resolve<PlayerProfile>().TutorialFinished);
            Assert.Equal(77, game.Resolve<PlayerProfile>().Coins);
            Assert.Equal(game.Resolve<GameParamsScriptableObject>().GameParameters.ServerUrl, game.Resolve<PlayerProfile>().ServerUrl);
            Assert.Equal(ProjectScenes.Game, game.Resolve<AppSceneManager>().GetCurrentSceneType());
            Assert.IsType<CrosswordController>(Controller());
        }
    }
}
