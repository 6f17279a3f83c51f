/*
 * Drives the profile screen the way a player reaches it: from the game screen to the menu, then
 * through the header's profile button into ProfileSceneView. The tests read the screen's private
 * serialized fields through TestGame.Field and tap its buttons with TestGame.Click, which runs
 * three frames after each tap. They then check the PlayerProfile resolved from the project
 * container. The first test also asks the server directly with an HTTP sign-in request, and
 * restarts the game on the same data folder to see what was saved. Each test starts its own
 * TestGame, and disposing it quits the game, stops the server and deletes the data folder.
 */
using System;
using System.Linq;
using System.Net.Http;
using Crossword;
using Enums;
using IngameDebugConsole;
using Newtonsoft.Json.Linq;
using TMPro;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Jobs
{
    public class ProfileSceneTests
    {
        /// <summary>From the game screen to the menu (no daily popup), then the header's profile button.</summary>
        private static ProfileSceneView OpenProfile(TestGame game)
        {
            // This is set before leaving the game screen, so it is already in place when the menu
            // appears.
            game.Resolve<PlayerProfile>().DailyDate = DateTime.UtcNow;
            MainMenuTests.ToMenu(game);
            TestGame.Click(TestGame.Find<ProfileView>(), "_profileButton");
            // RunUntil gives up after 15 seconds of wall-clock time and returns false, so a
            // profile scene that never loads fails here rather than later on a null view.
            Assert.True(game.RunUntil(() => TestGame.Find<ProfileSceneView>() != null));
            Engine.RunFrames(3);
            return TestGame.Find<ProfileSceneView>();
        }

        /// <summary>
        /// Field looks up the serialized field by name through the view's type hierarchy and throws
        /// MissingFieldException if the name does not match.
        /// </summary>
        private static TMP_InputField NameInput(ProfileSceneView view) => TestGame.Field<TMP_InputField>(view, "_nameInput");

        private static bool State(ProfileSceneView view, string toggle) => TestGame.Field<ToggleButton>(view, toggle).State;

        [Fact]
        public void ProfileSceneShowsAndChangesTheProfileAndBackSendsItToTheServer()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            // Level 3 and sound off are set before the screen opens, so the checks below prove the
            // screen shows the profile's values and not its own defaults.
            profile.Level = 3;
            profile.SoundsEnabled = false;
            // The chapters screen's header controller, gone once a level is picked there, hears of no later change.
            var chapter = ChaptersTests.TapChapter(ChaptersTests.OpenChapters(game)[0], 0);
            // Picking a level leaves the chapters scene; the wait holds until the game screen is
            // back and the chapters view is gone.
            chapter.OnPointerClick(TestGame.Pointer(ChaptersTests.Levels(chapter)[0].gameObject));
            Assert.True(game.RunUntil(() => TestGame.Find<GameUIView>() != null && TestGame.Find<ChaptersSceneView>() == null));
            var view = OpenProfile(game);
            Assert.Equal(profile.Name, NameInput(view).text);
            Assert.Equal("3", TestGame.Field<TMP_Text>(view, "_levelText").text);
            Assert.True(State(view, "_musicToggle"));
            Assert.False(State(view, "_soundToggle"));

            // Setting text fires no end of editing; invoking onEndEdit is what makes the profile
            // take the name, as when the player leaves the field.
            NameInput(view).text = "Zed";
            NameInput(view).onEndEdit.Invoke("Zed");
            // Each tap flips one toggle: music goes from on to off and sound from off to on, and
            // vibration and notifications end off, so both started on.
            foreach (string toggle in new[] { "_musicToggle", "_soundToggle", "_vibrationToggle", "_notificationToggle" })
            {
                TestGame.Click(view, toggle);
            }
            Assert.Equal((false, true, false, false), (profile.MusicEnabled, profile.SoundsEnabled, profile.VibrationsEnabled, profile.NotificationsEnabled));

            TestGame.Click(view, "_supportButton");
            TestGame.Click(view, "_privacyButton");
            TestGame.Click(view, "_eulaButton");
            var parameters = game.Resolve<GameParamsScriptableObject>().GameParameters;
            // OpenedUrls keeps the opening order: support first as a mailto address, then
            // PrivacyUrl and PolicyUrl, matching the three taps above.
            Assert.StartsWith("mailto:" + parameters.SupportMail, Engine.OpenedUrls[0]);
            Assert.Equal(new[] { parameters.PrivacyUrl, parameters.PolicyUrl }, Engine.OpenedUrls.Skip(1));

            var selector = TestGame.Find<AvatarSelectorView>();
            // Pointer lists the button's first child as hovered, so the selector finds button 2
            // from what lies under the pointer; the assertion ties it to "avatar_3".
            var avatar = selector.GetButtonById(2).Content.GetChild(0).gameObject;
            selector.OnPointerClick(TestGame.Pointer(avatar));
            Assert.Equal("avatar_3", profile.AvatarUrl);

            // Twenty taps must not open the debug log, while the twenty-first does.
            for (int tap = 1; tap <= 20; tap++)
            {
                TestGame.Click(view, "_avatarButton");
            }
            Assert.Null(TestGame.Find<DebugLogPopup>());
            TestGame.Click(view, "_avatarButton");
            Assert.NotNull(TestGame.Find<DebugLogPopup>());

            TestGame.Click(view, "_backButton");
            Assert.True(game.RunUntil(() => game.Resolve<AppSceneManager>().GetCurrentSceneType() == ProjectScenes.Menu));
            Assert.Null(TestGame.Find<ProfileSceneView>());
            // The server's own sign-in answer for this device tells the nickname it holds.
            using var http = new HttpClient();
            // Posts a sign-in request with this device's id and reads "nickname" from the JSON
            // answer, blocking on Result; RunUntil calls it every frame until the name sent on
            // leaving the screen shows up.
            Func<string> serverName = () => (string)JObject.Parse(http.PostAsync(game.Server.BaseUrl + "auth-user",
                new StringContent(new JObject { ["deviceId"] = SystemInfo.deviceUniqueIdentifier }.ToString())).Result.Content.ReadAsStringAsync().Result)["nickname"];
            Assert.True(game.RunUntil(() => serverName() == "Zed"));
            // ProfileUpdateEvent must hold exactly one handler, owned by ProfileController; a
            // handler left behind by the chapters screen would make the count two.
            Assert.Single(TestGame.Field<Delegate>(game.Resolve<MultiplayerManager>(), "ProfileUpdateEvent").GetInvocationList(),
                handler => handler.Target is UI.Controllers.ProfileController);

            // Restart quits and boots on the same data folder, so the name and avatar can only
            // come from saved data.
            game.Restart();
            Assert.Equal(("Zed", "avatar_3"), (game.Resolve<PlayerProfile>().Name, game.Resolve<PlayerProfile>().AvatarUrl));
        }

        [Fact]
        public void AnEmptyNamePutsTheOldNameBack()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            var input = NameInput(OpenProfile(game));
            string name = profile.Name;
            // An empty name ends editing like any other; the profile keeps its old name and the
            // field shows it again.
            input.text = "";
            input.onEndEdit.Invoke("");
            Assert.Equal(name, profile.Name);
            Assert.Equal(name, input.text);
        }

        [Fact]
        public void DictionaryListsTheCollectedWordsAndSearchNarrowsThemByTheirStart()
        {
            using var game = TestGame.Start();
            // The words are added straight to the profile before the dictionary is opened, so the
            // list is built from them.
            game.Resolve<PlayerProfile>().CollectedWords.AddRange(new[] { "cat", "dog", "car", "scar" });
            TestGame.Click(OpenProfile(game), "_dictionaryButton");
            var dictionary = TestGame.Find<DefinitionsPopupView>();
            var input = TestGame.Field<TMP_InputField>(dictionary, "_input");
            // The rows are sorted before joining, so their order on screen does not matter; each
            // word is shown with a capital first letter, e.g. "cat" as "Cat".
            Func<string> rows = () => string.Join(",", TestGame.Field<Component>(dictionary, "_dictionaryAdapter")
                .GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).OrderBy(w => w));
            Assert.True(TestGame.Field<GameObject>(dictionary, "_searchObject").activeSelf);
            Assert.Equal("Car,Cat,Dog,Scar", rows());

            // Setting text alone narrows the list, with no end of editing; "Scar" holds "ca" but
            // does not start with it, so only Car and Cat stay.
            input.text = "Ca";
            Assert.Equal("Car,Cat", rows());
            input.text = "";
            Assert.Equal("Car,Cat,Dog,Scar", rows());
        }
    }
}
