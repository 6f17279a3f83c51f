/*
 * Checks behaviour that spans screens: what actions do while offline, saving on pause and
 * restoring on restart, and how focus and pause map to analytics events. It also covers the
 * gallery picker and permission wrapper callbacks, and the parameters that a level start, a
 * shuffle and a purchase tap send to Facebook and Firebase. Log output is captured through
 * Application.logMessageReceived into a list that is locked on every access. Analytics checks
 * count only entries logged after a baseline taken at the start of the test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Crossword;
using Facebook.Unity;
using Firebase.Analytics;
using UI.Managers;
using UI.View;
using UI.View.Popups;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    public class OfflinePauseAnalyticsTests
    {
        [Fact]
        public void OfflineAnActionShowsTheNoInternetPopupAndViewAndBackOnlineTheViewClosesAndThePlayerSignsInAgain()
        {
            using var game = TestGame.Start();
            var popups = game.Resolve<PopupManager>();
            var ui = TestGame.Find<GameUIView>();
            var noInternetView = TestGame.Field<GameObject>(ui, "_noInternetView");
            var log = new List<string>();
            Application.LogCallback record = (text, stack, type) => { lock (log) log.Add(text); };
            Application.logMessageReceived += record;

            Engine.InternetReachable = false;
            Engine.RunFrames(3);
            Assert.False(noInternetView.activeSelf); // told only when an action checks
            // An action that needs the network is what checks reachability; the PvP button opens
            // the popup and also turns on the no-internet view.
            TestGame.Click(ui, "_showPvpViewButton");
            Assert.IsType<NoInternetConnectionPopupView>(popups.GetCurrentPopupView);
            Assert.True(noInternetView.activeSelf);
            TestGame.Click(TestGame.Find<NoInternetConnectionPopupView>(), "_okButton");
            Assert.False(popups.IsPopupOpened);

            TestGame.Click(ui, "_shopButton");
            var shop = TestGame.Find<ShopPopupView>();
            // Buying offline opens the no-internet popup instead of starting a purchase: the
            // preloader stays hidden and no billing purchase line is logged.
            TestGame.Click(shop.ItemViews[0], "m_buyButton");
            Assert.IsType<NoInternetConnectionPopupView>(popups.GetCurrentPopupView);
            Assert.False(TestGame.Field<GameObject>(shop, "m_preloader").activeSelf);
            lock (log) Assert.DoesNotContain(log, l => l.StartsWith("Billing: purchase"));

            // The log is emptied so that only messages logged after going back online count.
            lock (log) log.Clear();
            Engine.InternetReachable = true;
            // Being signed in again is recognised by both a sign-in line and the online-games
            // response line; the no-internet view must be hidden by then.
            Assert.True(game.RunUntil(() => { lock (log) return log.Any(l => l.StartsWith("User signed in")) && log.Contains("Models.OnlineGamesResponseModel"); }));
            Assert.False(noInternetView.activeSelf);
            Application.logMessageReceived -= record;
        }

        [Fact]
        public void PauseSavesTheProgressAndAStopAndRestartFindsWhatWasPlayedWithTheSessionCounted()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            int sessions = profile.SessionCount;
            game.Swipe("eat");
            System.Threading.Thread.Sleep(1100); // first-week play time counts wall-clock seconds

            // Pausing writes progress.json. Reading it back XORs each character with 777 to get
            // text containing the quoted word.
            Engine.SendApplicationPause(true);
            string saved = new string(File.ReadAllText(Path.Combine(game.DataPath, "progress.json")).Select(c => (char)(c ^ 777)).ToArray());
            Assert.Contains("\"eat\"", saved);

            game.Restart();
            profile = game.Resolve<PlayerProfile>();
            Assert.Contains("eat", profile.CurrentLevelProgress.CollectedWords);
            // The restart restores the collected word and counts exactly one more session.
            Assert.Equal(sessions + 1, profile.SessionCount);
            // At least the one slept second is kept as first-week play time.
            Assert.True(profile.SecondOnFirstWeek >= 1);
            // The saved prefs file includes the m_lastLevel key.
            Assert.Contains("\"m_lastLevel\"", File.ReadAllText(Path.Combine(game.DataPath, "playerprefs.json")));
        }

        [Fact]
        public void LosingFocusAndABriefPauseLogOneBackgroundAndOneAppStartInTheSameSession()
        {
            using var game = TestGame.Start();
            var profile = game.Resolve<PlayerProfile>();
            // Baselines, so only what this sequence adds is compared.
            int sessions = profile.SessionCount, firebase = FirebaseAnalytics.LoggedEvents.Count;
            Engine.SendApplicationFocus(false);
            Engine.SendApplicationPause(true);
            Engine.SendApplicationPause(false);
            Engine.SendApplicationFocus(true);
            lock (FirebaseAnalytics.LoggedEvents)
            {
                // Only names starting with "app_" or equal to start_session are kept, so the
                // sequence must log exactly one background event and one start event and no new
                // session, which the unchanged SessionCount confirms.
                Assert.Equal("app_inBackground app_start", string.Join(" ", FirebaseAnalytics.LoggedEvents.Skip(firebase)
                    .Select(x => x.Name).Where(n => n.StartsWith("app_") || n == "start_session")));
            }
            Assert.Equal(sessions, profile.SessionCount);
        }

        [Fact]
        public void TheGalleryListAskedBeforeInitIsAnErrorOnlyAndAfterInitAList()
        {
            // InitComplete is Assert.True, so if init reports false the test fails.
            var picker = new Picker.PickerController { InitComplete = Assert.True };
            int lists = 0, errors = 0;
            // The list callback is the second argument and the error callback the fourth; the
            // others are null.
            picker.Subscribe(null, paths => lists++, null, () => errors++);
            picker.GetAllGalleryImagePaths();
            // Asking before Initilized only raises the error callback.
            Assert.Equal((0, 1), (lists, errors));
            picker.Initilized();
            picker.GetAllGalleryImagePaths();
            // After Initilized, the same request produces one list and no further error.
            Assert.Equal((1, 1), (lists, errors));
        }

        [Fact]
        public void APermissionListAnsweredInTurnRunsItsCompletion()
        {
            var go = new GameObject("permissions");
            go.AddComponent<WrapperPlugins>();
            bool done = false;
            // Three permissions are asked for. Each message answers the next one in turn, the
            // middle answer being a denial, and the completion still runs after the third answer.
            WrapperPlugins.RequestWritePermission(new List<WrapperPlugins.AndroidPermission>
                { WrapperPlugins.AndroidPermission.CAMERA, WrapperPlugins.AndroidPermission.RECORD_AUDIO, WrapperPlugins.AndroidPermission.READ_CONTACTS },
                () => done = true);
            go.SendMessage("OnPermit", null);
            go.SendMessage("NotPermit", null);
            go.SendMessage("OnPermit", null);
            Assert.True(done);
            Object.Destroy(go);
        }

        [Fact]
        public void ALevelStartAShuffleAndAPurchaseTapReachFacebookAndFirebaseWithTheirParameters()
        {
            using var game = TestGame.Start();
            // Baselines for both logs.
            int fb = FB.Calls.Count, firebase = FirebaseAnalytics.LoggedEvents.Count;
            TestGame.Click(TestGame.Find<GameUIView>(), "_mainMenuButton");
            Assert.True(game.RunUntil(() => TestGame.Find<CurrentProgressView>() != null));
            TestGame.Click(TestGame.Find<CurrentProgressView>(), "_startLevelButton");
            Assert.True(game.RunUntil(() => TestGame.Find<GameUIView>() != null));
            Engine.RunFrames(10);
            TestGame.Click(TestGame.Find<GameUIView>(), "_shuffleButton");
            TestGame.Click(TestGame.Find<GameUIView>(), "_shopButton");
            // The fourth shop item is the one whose purchase tap is checked.
            TestGame.Click(TestGame.Find<ShopPopupView>().ItemViews[3], "m_buyButton");

            var expected = new Dictionary<string, string>
            {
                ["pve_level_start"] = "level_id=1, screen_id=game_screen",
                ["shuffle_used"] = "id=1",
                ["purchase_tapped"] = "item_id=coins_100, screen_id=game_screen",
            };
            foreach (var e in expected)
            {
                lock (FirebaseAnalytics.LoggedEvents)
                {
                    // Each expected event must appear after the baseline in Firebase's log with
                    // the same joined parameters.
                    Assert.Contains(FirebaseAnalytics.LoggedEvents.Skip(firebase), x => x.Name == e.Key && Join(x.Parameters) == e.Value);
                }
                lock (FB.Calls)
                {
                    // On the Facebook side, LogAppEvent carries the name as argument 0 and the
                    // parameters as argument 2; the values pass through ToString, so 1 and "1"
                    // compare alike.
                    Assert.Contains(FB.Calls.Skip(fb), x => x.Method == "LogAppEvent" && (string)x.Args[0] == e.Key &&
                        Join(((Dictionary<string, object>)x.Args[2]).ToDictionary(p => p.Key, p => p.Value.ToString())) == e.Value);
                }
            }
        }

        /// <summary>
        /// Keys are sorted, so parameter order does not matter: {screen_id, level_id} becomes
        /// "level_id=1, screen_id=game_screen".
        /// </summary>
        private static string Join(Dictionary<string, string> parameters) =>
            string.Join(", ", parameters.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value));
    }
}
