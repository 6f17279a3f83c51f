using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Adapters;
using frame8.Logic.Misc.Other.Extensions;
using Crossword;
using Enums;
using Firebase.DynamicLinks;
using Models;
using Newtonsoft.Json.Linq;
using TMPro;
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

        private static List<Transform> Rows(MonoBehaviour adapter)
        {
            Transform content = TestGame.Field<frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.BaseParams>(adapter, "_Params").content;
            return Enumerable.Range(0, content.childCount).Select(content.GetChild).ToList();
        }

        private static string Row(Transform r)
        {
            r.GetComponentAtPath("Bg/Group/PlayersLabel", out TextMeshProUGUI name);
            r.GetComponentAtPath("Button/Text", out TextMeshProUGUI button);
            return name.text + "|" + button.text;
        }

        [Fact]
        public void Scratch()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            var mm = game.Resolve<MultiplayerManager>();
            Assert.True(OnlineDuelTests.Until(() => !string.IsNullOrEmpty(profile.UserId) && mm.ActiveGames.Count == 1));
            string friend = (string)Post(game, "auth-user", new { deviceId = "friend-device", utcOffset = "00:00" })["uuid"];
            _out.WriteLine("me " + profile.UserId + " friend " + friend + " link " + profile.ShortLink);
            DynamicLinks.Open("https://google.com?InviteId=" + friend);
            Assert.True(OnlineDuelTests.Until(() => mm.ActiveGames.Count == 2));
            _out.WriteLine("friend list " + Post(game, "games-list", new { uuid = friend }).ToString(Newtonsoft.Json.Formatting.None));
            Post(game, "create-game", new { uuid = friend, inviteId = profile.UserId });
            Assert.True(OnlineDuelTests.Until(() => mm.ActiveGames.Count == 3));
            foreach (var g in mm.ActiveGames) _out.WriteLine($"game {g.GameId} {g.OtherPlayerName} turn {g.IsPlayerTurn} {g.MessageType} {g.Timestamp}");

            TestGame.Click(TestGame.Find<GameUIView>(), "_mainMenuButton");
            Assert.True(OnlineDuelTests.Until(() => game.Resolve<AppSceneManager>().GetCurrentSceneType() == ProjectScenes.Menu && TestGame.Find<MultiplayerMenuView>() != null));
            Engine.RunFrames(5);
            game.Resolve<PopupManager>().CloseAll();
            var menuList = TestGame.Field<MultiplayerMenuAdapter>(TestGame.Find<MultiplayerMenuView>(), "_gamesAdapter");
            foreach (var r in Rows(menuList)) _out.WriteLine("child " + r.name + " " + r.childCount);
            _out.WriteLine("menu rows: " + string.Join(", ", Rows(menuList).Select(Row)));

            int calls = AndroidJavaObject.Calls.Count;
            TestGame.Click(TestGame.Find<MultiplayerMenuView>(), "_shareButton");
            OnlineDuelTests.Until(() => AndroidJavaObject.Calls.Count > calls, 5);
            _out.WriteLine("share calls: " + string.Join("; ", AndroidJavaObject.Calls.Skip(calls).Select(c => c.ClassName + "." + c.Method + "(" + string.Join(",", c.Args) + ")")) + " link " + profile.ShortLink);

            // tap bot invite row (second)
            Rows(menuList)[1].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(OnlineDuelTests.Until(() => Ctrl() is MultiplayerCrosswordController && TestGame.Find<GameUIView>() != null));
            Engine.RunFrames(10);
            _out.WriteLine("current " + mm.GetCurrentOnlineGame()?.GameId);
            var ui = TestGame.Find<GameUIView>();
            _out.WriteLine("count " + TestGame.Field<TextMeshProUGUI>(ui, "_pvpActiveGamesCountText").text + " badge " + TestGame.Field<GameObject>(ui, "_pvpActiveGamesBadge").activeSelf);
            TestGame.Click(ui, "_showPvpViewButton");
            var gameList = TestGame.Field<GameMultiplayerMenuAdapter>(ui, "_gamesAdapter");
            _out.WriteLine("game rows: " + string.Join(", ", Rows(gameList).Select(Row)) + " active " + gameList.gameObject.activeInHierarchy);
            Rows(gameList)[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(OnlineDuelTests.Until(() => mm.GetCurrentOnlineGame()?.GameId != "game-1"));
            Engine.RunFrames(30);
            _out.WriteLine("current " + mm.GetCurrentOnlineGame()?.GameId + " ctrl " + Ctrl());
            _out.WriteLine("my list " + Post(game, "games-list", new { uuid = profile.UserId }).ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
