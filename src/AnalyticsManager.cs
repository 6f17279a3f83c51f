/*
 * Reports app lifecycle and gameplay events to both Facebook and Firebase analytics, reading
 * counters and level data from the injected PlayerProfile. Initialize hooks the pause and focus
 * events of UnityCallbacksSender. A focus gain reports an app start, starts a session after a
 * pause longer than ten seconds, and starts the day-one minute timer. A pause reports
 * backgrounding and adds the elapsed foreground time to the first-week total. Every public event
 * method builds an optional parameter dictionary and passes it to LogEvent, which sends it to both
 * backends; _pauseTime and _startTime are shared by the two handlers and mark the last pause and
 * the last focus gain.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Crossword;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using Zenject;

public class AnalyticsManager : IInitializable
{
    [Inject] private PlayerProfile _playerProfile;
    [Inject] private UnityCallbacksSender _unityCallbacksSender;

    /// <summary>
    /// Static and set only inside the FB.Init callback; while it is false, LogFacebookEvent drops
    /// events and only Firebase receives them.
    /// </summary>
    private static bool _fbInitialized;
    /// <summary>
    /// True while RepeatDayOneTimeEachMinute is looping; only that loop clears it, so
    /// CheckDayOneTime does not start a second loop alongside a running one.
    /// </summary>
    private bool _isRepeating;

    /// <summary>
    /// MinValue means no pause has happened yet in this run; the focus handler reads that as a cold
    /// load, and its ten-second test is then always true.
    /// </summary>
    private DateTime _pauseTime = DateTime.MinValue;
    /// <summary>
    /// Start of the current foreground stretch: construction time until the first focus gain, then
    /// reset on each one.
    /// </summary>
    private DateTime _startTime = DateTime.UtcNow;

    public void Initialize()
    {
        // These subscriptions are what drive the automatic session, background, first-week and
        // day-one reporting below.
        _unityCallbacksSender.ApplicationPauseChangedEvent += _unityCallbacksSender_ApplicationPauseChangedEvent;
        _unityCallbacksSender.ApplicationFocusChangedEvent += _unityCallbacksSender_ApplicationFocusChangedEvent;

        InitializeFB();
    }

    private void _unityCallbacksSender_ApplicationFocusChangedEvent(object sender, bool e)
    {
        // Focus loss is ignored; backgrounding is reported from the pause handler instead.
        if (!e)
        {
            return;
        }

        // Re-run on each focus gain so Facebook gets an ActivateApp call every time the app
        // returns.
        InitializeFB();
        _startTime = DateTime.UtcNow;
        // Runs on every focus gain, so a cold load is reported only until the first pause sets
        // _pauseTime.
        AppStart(_pauseTime == DateTime.MinValue ? LoadType.NEW : LoadType.altTab, OpenBy.icon);
        // Example: a pause at t=0 s and a refocus at t=5 s give no new session, while a refocus at
        // t=15 s gives one; with _pauseTime still MinValue the test is true, so the first focus
        // always starts a session.
        if (_pauseTime.AddSeconds(10) < DateTime.UtcNow)
        {
            SessionStart();
        }

        // Runs on every focus gain after the session checks; it does nothing outside the first day
        // or once the day-one counter is past 10.
        CheckDayOneTime();
    }

    private void _unityCallbacksSender_ApplicationPauseChangedEvent(object sender, bool e)
    {
        // Resuming (false) is left to the focus handler, so only entering pause is processed here.
        if (!e)
        {
            return;
        }

        // Recorded first so the next focus gain can measure how long the app was away.
        _pauseTime = DateTime.UtcNow;
        AppInBackground();
        // Only the first seven days after FirstStartDate add to SecondOnFirstWeek.
        if (_playerProfile.FirstStartDate.AddDays(7) > DateTime.UtcNow)
        {
            // Whole seconds of the foreground stretch since _startTime, truncated. Example: a
            // total of 35900 plus a 200-second stretch gives 36100, which crosses the threshold
            // and fires the event.
            int seconds = (int)(DateTime.UtcNow - _startTime).TotalSeconds;
            _playerProfile.SecondOnFirstWeek += seconds;
            // avg_time_7d is sent once, on the pause that takes the total to 36000 seconds.
            if (_playerProfile.SecondOnFirstWeek >= 36000 && _playerProfile.SecondOnFirstWeek - seconds < 36000) //10 hours
            {
                avg_time_7d();
            }
        }
    }


    private void InitializeFB()
    {
        // When the SDK is already up, only ActivateApp is sent and the static flag is left as it
        // is.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            // FB.Init is asynchronous; events logged before this callback runs reach Firebase
            // only.
            FB.Init(delegate
            {
                _fbInitialized = true;
                FB.ActivateApp();
            });
        }
    }

    private static void LogFacebookEvent(string eventName, float? count = null,
        Dictionary<string, object> parameters = null)
    {
        if (_fbInitialized)
        {
            FB.LogAppEvent(eventName, count, parameters);
        }
    }

    private static void LogFirebaseEvent(string eventName, Dictionary<string, object> parameters = null)
    {
        // Each value becomes a string Parameter via ToString, so an int such as the day-one time
        // reaches Facebook as a number but Firebase as text.
        if (parameters != null)
        {
            List<Parameter> listParameters = new List<Parameter>(parameters.Count);
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                var key = parameter.Key;
                var value = parameter.Value.ToString();
                listParameters.Add(new Parameter(key, value));
            }

            FirebaseAnalytics.LogEvent(eventName, listParameters.ToArray());
        }
        else
        {
            FirebaseAnalytics.LogEvent(eventName);
        }
    }

    private static void LogEvent(string eventName, float? count = null, Dictionary<string, object> parameters = null)
    {
        // A null or empty name sends nothing to either backend, but the console line below is
        // still written.
        if (!string.IsNullOrEmpty(eventName))
        {
            LogFacebookEvent(eventName, count, parameters);
            LogFirebaseEvent(eventName, parameters);
        }

        Debug.Log("Log event: " + eventName);
    }

    public void SessionStart()
    {
        var parameters = new Dictionary<string, object>();
        // Incremented before reporting, so the count sent is the new total including this session.
        _playerProfile.SessionCount++;
        parameters.Add("count", _playerProfile.SessionCount.ToString());
        LogEvent("start_session", parameters: parameters);
    }

    public void AppStart(LoadType type, OpenBy by)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("loadType", type.ToString());
        parameters.Add("by", by.ToString());
        LogEvent("app_start", parameters: parameters);
    }

    public void AppInBackground()
    {
        LogEvent("app_inBackground");
    }

    public void avg_time_7d()
    {
        LogEvent("avg_time_7d");
    }

    public void StartSession1()
    {
        LogEvent("start_session_1");
    }

    public void session_2ndDay()
    {
        LogEvent("session_2ndDay");
    }

    public void StartSession3()
    {
        LogEvent("start_session_3");
    }

    public void StartSession5()
    {
        LogEvent("start_session_5");
    }

    public void StartSession10()
    {
        LogEvent("start_session_10");
    }

    public void SessionNearest2Days()
    {
        LogEvent("session_nearest2Days");
    }

    public void pvp_level_start()
    {
        var parameters = new Dictionary<string, object>();
        // Uses CurrentLevel, while the pve events below use Level; the two are separate profile
        // fields.
        parameters.Add("level_id", _playerProfile.CurrentLevel.ToString());
        LogEvent("pvp_level_start", parameters: parameters);
    }

    public void tutorial_step_complete(int step)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("step", step.ToString());
        LogEvent("tutorial_step_complete", parameters: parameters);
    }

    public void LevelUp()
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("user_level", _playerProfile.CurrentLevel.ToString());
        parameters.Add("coins", _playerProfile.Coins.ToString());
        parameters.Add("pvp_bot_games", _playerProfile.PvpBotGames.ToString());
        parameters.Add("pvp_friend_games", _playerProfile.PvpFriendGames.ToString());
        LogEvent("level_up", parameters: parameters);
    }

    public void PveLevelStart(ScreenId sceneId)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("level_id", _playerProfile.Level.ToString());
        parameters.Add("screen_id", sceneId.ToString());
        LogEvent("pve_level_start", parameters: parameters);
    }

    public void PveLevelComplete()
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("level_id", _playerProfile.Level.ToString());
        LogEvent("pve_level_complete", parameters: parameters);
    }

    public void hint_1_used()
    {
        var parameters = new Dictionary<string, object>();
        // The hint and shuffle events all report CurrentLevel under the key id.
        parameters.Add("id", _playerProfile.CurrentLevel.ToString());
        LogEvent("hint_1_used", parameters: parameters);
    }

    public void hint_2_used()
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("id", _playerProfile.CurrentLevel.ToString());
        LogEvent("hint_2_used", parameters: parameters);
    }

    public void hint_3_used()
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("id", _playerProfile.CurrentLevel.ToString());
        LogEvent("hint_3_used", parameters: parameters);
    }

    public void shuffle_used()
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("id", _playerProfile.CurrentLevel.ToString());
        LogEvent("shuffle_used", parameters: parameters);
    }

    public void dictionary_open(ScreenId sceneId)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("screen_id", sceneId.ToString());
        LogEvent("dictionary_open", parameters: parameters);
    }

    public void pvp_level_complete()
    {
        LogEvent("pvp_level_complete");
    }

    public void shop_open(ScreenId sceneId)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("screen_id", sceneId.ToString());
        LogEvent("shop_open", parameters: parameters);
    }

    public void lot_tapped()
    {
        LogEvent("lot_tapped");
    }

    public void purchase_success(string item_id, ScreenId sceneId)
    {
        var parameters = new Dictionary<string, object>();
        // item_id is passed through unchanged, while enum and number values are converted with
        // ToString.
        parameters.Add("item_id", item_id);
        parameters.Add("screen_id", sceneId.ToString());
        LogEvent("purchase_success", parameters: parameters);
    }

    public void purchase_canceled()
    {
        LogEvent("purchase_canceled");
    }

    public void share_tapped()
    {
        LogEvent("share_tapped");
    }

    public void purchase_fail(string item_id, ScreenId sceneId)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("item_id", item_id);
        parameters.Add("screen_id", sceneId.ToString());
        LogEvent("purchase_fail", parameters: parameters);
    }

    public void purchase_tapped(string item_id, ScreenId sceneId)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("item_id", item_id);
        parameters.Add("screen_id", sceneId.ToString());
        LogEvent("purchase_tapped", parameters: parameters);
    }

    public void bot_invite()
    {
        LogEvent("bot_invite");
    }

    public void chapter_screen_open()
    {
        LogEvent("chapter_screen_open");
    }

    public void ad_rewarded_shown()
    {
        LogEvent("ad_rewarded_shown");
    }

    public void ad_rewarded_success()
    {
        LogEvent("ad_rewarded_success");
    }

    public void ad_banner_show()
    {
        LogEvent("ad_banner_show");
    }

    public void tap_next_lvl(int level, string MD5)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("lvl", level.ToString());
        parameters.Add("MD5", MD5);
        LogEvent("tap_next_lvl", parameters: parameters);
    }

    public void tap_rematch(int level, string MD5)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("lvl", level.ToString());
        parameters.Add("MD5", MD5);
        LogEvent("tap_rematch", parameters: parameters);
    }

    public void day_one_session_time(int time)
    {
        var parameters = new Dictionary<string, object>();
        // Added as a boxed int rather than a string; LogFirebaseEvent turns it into text for
        // Firebase.
        parameters.Add("time", time);
        LogEvent("day_one_session_time", parameters: parameters);
    }

    public void rate_us_show()
    {
        LogEvent("rate_us_show");
    }

    public void tap_send()
    {
        LogEvent("tap_send");
    }

    public void tap_wfriends()
    {
        LogEvent("tap_wfriends");
    }

    public void tap_random()
    {
        LogEvent("tap_random");
    }

    private void CheckDayOneTime()
    {
        // Active only within 24 hours of FirstStartDate and while DayOneTime is in 0..10; any
        // value outside that range switches the feature off.
        if (DateTime.UtcNow <= _playerProfile.FirstStartDate.AddDays(1) && _playerProfile.DayOneTime >= 0 &&
            _playerProfile.DayOneTime <= 10)
        {
            if (_playerProfile.DayOneTime == 0)
            {
                // Post-increment: reports 0 and stores 1, so later focus gains skip this first
                // report.
                day_one_session_time(_playerProfile.DayOneTime++);
            }

            // A focus starts the minute loop only while none is running.
            if (!_isRepeating)
            {
                RepeatDayOneTimeEachMinute();
            }
        }
    }

    /// <summary>
    /// Not awaited by CheckDayOneTime; a pause does not clear _isRepeating, so only the loop's own
    /// stop test ends it.
    /// </summary>
    private async void RepeatDayOneTimeEachMinute()
    {
        _isRepeating = true;

        while (_isRepeating)
        {
            // The wait comes before the report, so the stop test runs only after a send, and a
            // started loop always sends at least one more value.
            await Task.Delay(60000);

            // Trace from a fresh profile: 0 is sent at focus, then 1 through 10 once a minute;
            // after 10 is sent DayOneTime becomes 11 and the loop stops, so there are at most 11
            // reports.
            day_one_session_time(_playerProfile.DayOneTime++);

            if (DateTime.UtcNow > _playerProfile.FirstStartDate.AddDays(1) || _playerProfile.DayOneTime > 10)
            {
                _isRepeating = false;
            }
        }
    }
}
