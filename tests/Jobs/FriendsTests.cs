/*
 * Covers friend play against the test server. A second device signs in through Post, invites
 * arrive as dynamic links or as create-game calls made on the server, and the client's banner,
 * game lists and share flow are checked. Post, Until, StartOnline, ToMenu, Board and Text come
 * from OnlineDuelTests through the static using. Each step waits with Until for the server and the
 * client to agree before the next one acts. Rows and Row read an adapter's list the way a player
 * sees it.
 */
using System.Collections.Generic;
using System.Linq;
using Adapters;
using Crossword;
using Firebase.DynamicLinks;
using frame8.Logic.Misc.Other.Extensions;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using Newtonsoft.Json.Linq;
using TMPro;
using UI.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Jobs.OnlineDuelTests;

namespace Tests.Jobs
{
    public class FriendsTests
    {
        /// <summary>Another device signs in to the server.</summary>
        private static string Friend(TestGame game) => (string)Post(game, "auth-user", new { deviceId = "friend-device", utcOffset = "00:00" })["uuid"];

        private static List<Transform> Rows(MonoBehaviour adapter)
        {
            // Rows are the children of the adapter's params content, read at call time in sibling
            // order.
            Transform content = TestGame.Field<BaseParams>(adapter, "_Params").content;
            return Enumerable.Range(0, content.childCount).Select(content.GetChild).ToList();
        }

        /// <summary>A row as the player reads it: rival's name and the button's label.</summary>
        private static string Row(Transform row)
        {
            // Labels are found by path under the row; a missing one leaves its out value null.
            row.GetComponentAtPath("Bg/Group/PlayersLabel", out TextMeshProUGUI name);
            row.GetComponentAtPath("Button/Text", out TextMeshProUGUI button);
            return name.text + "|" + button.text;
        }

        /// <summary>
        /// The server's list of the player's games.
        /// </summary>
        private static JToken MyGames(TestGame game) => Post(game, "games-list", new { uuid = game.Resolve<PlayerProfile>().UserId });

        [Fact]
        public void ADeepLinkStartsAGameWithItsPlayerAndAFriendsInviteShowsABannerThatOpensAndAcceptsIt()
        {
            using var game = StartOnline();
            var profile = game.Resolve<PlayerProfile>();
            string friend = Friend(game);
            // The link carries the friend's id as InviteId. Opening it must start a game with the
            // friend, which the friend's list shows as a game whose rival is the player.
            DynamicLinks.Open("https://google.com?InviteId=" + friend);
            Assert.True(Until(() => Post(game, "games-list", new { uuid = friend }).Any(g => (string)g["rivalNick"] == profile.Name)));

            // The banner of the tutorial's bot invite shows first; the friend's waits until it hides.
            var banner = Find<NotificationPopupView>();
            // The friend makes the invite on the server, not through this client.
            string invite = (string)Post(game, "create-game", new { uuid = friend, inviteId = profile.UserId })["uuid"];
            Assert.True(Until(() => banner.IsOpen && Text(banner, "_titleText") == "Player2 made a move"));

            TestGame.Click(banner, "_bannerButton");
            // Tapping the banner opens the duel board on exactly that invite.
            Assert.True(Until(() => Board() is MultiplayerCrosswordController && game.Resolve<MultiplayerManager>().GetCurrentOnlineGame().GameId == invite));
            // The server then lists the invite for the player with an empty msgType.
            Assert.True(Until(() => MyGames(game).Any(g => (string)g["gameId"] == invite && (string)g["msgType"] == "")));
        }

        [Fact]
        public void ABannerTappedWhileAFoundWordsLettersStillFlyOpensTheNewBoardWholeAndClosed()
        {
            using var game = StartOnline();
            var profile = game.Resolve<PlayerProfile>();
            profile.DailyDate = System.DateTime.UtcNow; // no daily reward popup on the way through the menu
            var banner = Find<NotificationPopupView>();
            string friend = Friend(game);
            void TapANewInvitesBannerRightAfter(string word)
            {
                string invite = (string)Post(game, "create-game", new { uuid = friend, inviteId = profile.UserId })["uuid"];
                Assert.True(Until(() => banner.IsOpen && Text(banner, "_titleText") == "Player2 made a move"));
                game.Swipe(word);
                Assert.True(Until(() => TestGame.Grid().Contains(char.ToUpperInvariant(word[0])))); // a duel's word opens on the server's answer
                TestGame.Click(banner, "_bannerButton");
                Assert.True(Until(() => game.Resolve<MultiplayerManager>().GetCurrentOnlineGame()?.GameId == invite));
                Until(() => false, 1.5); // the word's flights would have landed
                // All 25 cells are '.', so the new board is closed and shows none of the letters
                // of the word found just before.
                Assert.Equal(new string('.', 25), TestGame.Grid());
            }

            TapANewInvitesBannerRightAfter("eat"); // from the solo level, whose scene goes
            TapANewInvitesBannerRightAfter(profile.CurrentOnlineLevel.Words.First(w => !w.IsBonus).Word); // on the same duel board
        }

        [Fact]
        public void ListsShowOwnTurnsFirstNewestFirstWithTheWaitingCountAndOpenTheTappedGame()
        {
            using var game = StartOnline();
            var mm = game.Resolve<MultiplayerManager>();
            string friend = Friend(game);
            DynamicLinks.Open("https://google.com?InviteId=" + friend);
            // The deep link game and the bot game give two active games, and the friend's invite
            // makes three.
            Assert.True(Until(() => mm.ActiveGames.Count == 2));
            Post(game, "create-game", new { uuid = friend, inviteId = game.Resolve<PlayerProfile>().UserId });
            Assert.True(Until(() => mm.ActiveGames.Count == 3));

            ToMenu(game);
            var menuRows = Rows(TestGame.Field<MultiplayerMenuAdapter>(Find<MultiplayerMenuView>(), "_gamesAdapter"));
            // Per the test's name, the two games waiting on the player's Accept come first, newest
            // first; the deep-link game shows View last.
            Assert.Equal(new[] { "Player2|Accept", "Bot|Accept", "Player2|View" }, menuRows.Select(Row));
            // Row 1 is the bot's game.
            menuRows[1].GetComponent<Button>().onClick.Invoke();
            Assert.True(Until(() => Board() is MultiplayerCrosswordController && Find<GameUIView>() != null));
            Engine.RunFrames(5);

            var ui = Find<GameUIView>();
            Assert.Equal("Bot", mm.GetCurrentOnlineGame().OtherPlayerName);
            Assert.Equal("2", Text(ui, "_pvpActiveGamesCountText"));
            TestGame.Click(ui, "_showPvpViewButton");
            var gameRows = Rows(TestGame.Field<GameMultiplayerMenuAdapter>(ui, "_gamesAdapter"));
            // The in-game list puts the friend's invite first, then a new game entry and the solo
            // level entry, both with empty names.
            Assert.Equal(new[] { "Player2|Accept", "|New game", "|Level 1" }, gameRows.Select(Row));
            // Tapping that row switches the open duel to the friend's game.
            gameRows[0].GetComponent<Button>().onClick.Invoke();
            Assert.True(Until(() => Text(ui, "_otherPlayerNameText") == "Player2"));
            Assert.True(Board() is MultiplayerCrosswordController);
        }

        [Fact]
        public void SharingHandsTheStoredLinkWithThePlayersIdToTheShareBridgeAndTheFriendsPopupCanBeSkipped()
        {
            using var game = StartOnline();
            var profile = game.Resolve<PlayerProfile>();
            var log = new List<string>();
            // Log lines are collected to catch the client's message when a link names the player
            // themselves.
            Application.logMessageReceived += (message, stack, type) => log.Add(message);
            ToMenu(game);
            // Calls made before this point are skipped, so only shares from this test count.
            // Shared reads argument 2 of each share call, which is the link.
            int calls = AndroidJavaObject.Calls.Count;
            void Share() => TestGame.Click(Find<MultiplayerMenuView>(), "_shareButton");
            List<string> Shared() => AndroidJavaObject.Calls.Skip(calls).Where(c => c.Method == "share").Select(c => (string)c.Args[2]).ToList();

            Share();
            Share();
            Assert.True(Until(() => Shared().Count == 2));
            string link = profile.ShortLink;
            Assert.Equal(new[] { link, link }, Shared());
            // Opened here, the link brings the player's own id, which starts no game.
            DynamicLinks.Open(link);
            // The message names the player's id twice, and the server still lists a single game.
            Assert.True(Until(() => log.Contains($"try start new game with id {profile.UserId} & {profile.UserId}")));
            Assert.Single(MyGames(game));

            // After the stored link changes, the next share sends the new one.
            profile.ShortLink = "https://invite-links.example/stored";
            Share();
            Assert.True(Until(() => Shared().Count == 3));
            Assert.Equal(profile.ShortLink, Shared()[2]);

            TestGame.Click(Find<MainScreenView>(), "_playWithBotButton");
            TestGame.Click(Find<NewNetworkGamePopupView>(), "_playWithFriendsButton");
            var buddies = Find<PlayWithBuddiesPopupView>();
            // Ticking don't-show-again before sending both shares the link and clears
            // ShareLinkWithPopup.
            TestGame.Field<Toggle>(buddies, "_dontShowAgainToggle").isOn = true;
            TestGame.Click(buddies, "_sendButton");
            Assert.True(Until(() => Shared().Count == 4));
            Assert.False(profile.ShareLinkWithPopup);
            TestGame.Click(Find<MainScreenView>(), "_playWithBotButton");
            TestGame.Click(Find<NewNetworkGamePopupView>(), "_playWithFriendsButton");
            // With the flag off, playing with friends shares straight away and the popup does not
            // show.
            Assert.True(Until(() => Shared().Count == 5));
            Assert.Null(Find<PlayWithBuddiesPopupView>());
        }

        /// <summary>
        /// Object here is UnityEngine.Object; this shortens TestGame.Find.
        /// </summary>
        private static T Find<T>() where T : Object => TestGame.Find<T>();
    }
}
