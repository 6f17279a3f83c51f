using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Crossword;
using Enums;
using Models;
using Newtonsoft.Json.Linq;
using UI.Managers;
using UI.View;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Jobs
{
    public class FriendsTests
    {
        private readonly ITestOutputHelper _out;
        public FriendsTests(ITestOutputHelper o) { _out = o; }

        private static readonly HttpClient Http = new HttpClient();

        /// <summary>A request of another device to the server stand-in.</summary>
        internal static JToken Post(TestGame game, string path, object body)
        {
            var content = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            var response = Http.PostAsync(game.Server.BaseUrl + path, content).Result;
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        internal static ICrosswordController Ctrl() => UnityEngine.SceneManagement.SceneManager.GetSceneByBuildIndex((int)ProjectScenes.Game).GetRootGameObjects()
            .Select(o => o.GetComponent<Zenject.SceneContext>()).FirstOrDefault(c => c != null)?.Container.Resolve<ICrosswordController>();

        [Fact]
        public void Scratch()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            var mm = game.Resolve<MultiplayerManager>();
            Assert.True(OnlineDuelTests.Until(() => !string.IsNullOrEmpty(profile.UserId)));
            string friend = (string)Post(game, "auth-user", new { deviceId = "friend-device", utcOffset = "00:00" })["uuid"];
            _out.WriteLine("me " + profile.UserId + " friend " + friend + " link " + profile.ShortLink);
            // invite pushed while in Game scene
            var created = Post(game, "create-game", new { uuid = friend, inviteId = profile.UserId });
            _out.WriteLine("created " + created);
            var banner = TestGame.Find<NotificationPopupView>();
            Assert.True(OnlineDuelTests.Until(() => TestGame.Find<NotificationPopupView>()?.IsOpen == true));
            banner = TestGame.Find<NotificationPopupView>();
            _out.WriteLine("banner " + TestGame.Field<TMPro.TextMeshProUGUI>(banner, "_titleText").text);
            TestGame.Click(banner, "_bannerButton");
            OnlineDuelTests.Until(() => Ctrl() is MultiplayerCrosswordController, 5);
            _out.WriteLine("current " + mm.GetCurrentOnlineGame()?.GameId + " state " + mm.State + " ctrl " + Ctrl() + " " + game.Resolve<AppSceneManager>().GetCurrentSceneType());
            Engine.RunFrames(60);
            _out.WriteLine("friend list " + Post(game, "games-list", new { uuid = friend }));
            _out.WriteLine("my list " + Post(game, "games-list", new { uuid = profile.UserId }));
        }
    }
}
