/*
 * Checks how AnalyticsManager.LogEvent sends one event to two sinks. One is the shared
 * GoogleAnalytics instance, whose Sent list holds formatted lines; the other is the engine
 * analytics, whose Sent list keeps each event's name and data. With GoogleAnalytics.Instance null,
 * events still reach the engine sink. The tests cover each event's naming in both sinks, how
 * LevelComplete messages become typed values under any culture, what gets dropped, and the debug
 * lines tied to a project setting.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FenveFen;
using UnityEngine;
using Xunit;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

public class AnalyticsTests : GameTest
{
    /// <summary>
    /// The instance and the debug setting are static, so both are reset here and do not carry into
    /// later tests.
    /// </summary>
    public override void Dispose()
    {
        GoogleAnalytics.Instance = null;
        ProjectSettingsManager.settings.analytics_manager_debug = false;
        base.Dispose();
    }

    /// <summary>
    /// Installs a fresh GoogleAnalytics as the shared instance and returns its Sent list, which the
    /// test reads after logging.
    /// </summary>
    static List<string> Google() => (GoogleAnalytics.Instance = new GoogleAnalytics()).Sent;

    /// <summary>
    /// Writes the i-th engine event as its name, a space, and its key=value pairs joined by commas.
    /// With no data it ends in a lone space, as in "StartApplication ".
    /// </summary>
    static string Unity(int i) => UnityAnalytics.Sent[i].name + " " + string.Join(",", UnityAnalytics.Sent[i].data.Select(p => p.Key + "=" + p.Value));

    [Fact]
    public void EventsReachGoogleAndEngineAnalyticsAndOnlyEngineWithoutGoogle()
    {
        var google = Google();
        AnalyticsManager.LogEvent(AnalyticsEvents.StartApplication);
        AnalyticsManager.LogEvent(AnalyticsEvents.LogScreen, "MainMenu");
        AnalyticsManager.LogEvent(AnalyticsEvents.BannerClicked);
        // Each Google event line has four parts split by " / ", here with an empty third part and
        // 0 last. A screen becomes "screen" plus its name, while the engine keeps LogScreen with
        // screen=MainMenu.
        Assert.Equal(new[] { "event StartApplication / StartApplication /  / 0", "screen MainMenu", "event AdMob Clicks / Banner clicked /  / 0" }, google);
        Assert.Equal(new[] { "StartApplication ", "LogScreen screen=MainMenu", "BannerClicked " }, Enumerable.Range(0, 3).Select(Unity));
        // Without a Google instance the event still reaches the engine, and the Google list stays
        // at three entries.
        GoogleAnalytics.Instance = null;
        AnalyticsManager.LogEvent(AnalyticsEvents.CloseApplication);
        Assert.Equal(3, google.Count);
        Assert.Equal("CloseApplication ", Unity(3));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachEventHasItsOwnNamingInBoth()
    {
        var google = Google();
        // The platform is set to Android because the promo names embed it, as in "OpenURL Android:
        // Cars".
        Application.platform = RuntimePlatform.Android;
        AnalyticsManager.LogEvent(AnalyticsEvents.Custom, "hello");
        AnalyticsManager.LogEvent(AnalyticsEvents.InterstitialClicked);
        AnalyticsManager.LogEvent(AnalyticsEvents.OpenPub, "x");
        AnalyticsManager.LogEvent(AnalyticsEvents.OpenPromo, "Cars");
        AnalyticsManager.LogEvent(AnalyticsEvents.NeatPlugError, "e1");
        AnalyticsManager.LogEvent(AnalyticsEvents.HomeAdsError, "e2");
        Assert.Equal(new[]
        {
            "event Custom / hello /  / 0", "event AdMob Clicks / Interstitial clicked /  / 0",
            "event Promo / OpenURL Android: MoreGames /  / 0", "event Promo / OpenURL Android: Cars /  / 0",
            "event Ads / NeatPlugError: e1 /  / 0", "event Ads / HomeAdsError: e2 /  / 0",
        }, google);
        // The two sinks name events differently. OpenPub sends MoreGames as Google's second part,
        // and its message x goes only to the engine, under the key Android.
        Assert.Equal(new[]
        {
            "Custom message=hello", "InterstitialClicked ", "Promo MoreGames Android=x",
            "Promo OpenURL Android=Cars", "Ads NeatPlugError=e1", "Ads HomeAdsError=e2",
        }, Enumerable.Range(0, 6).Select(Unity));
    }

    [Fact]
    public void LevelCompleteMessageBecomesTypedParameters()
    {
        var google = Google();
        // The message splits into pairs on ';' and each pair splits at its first ':'. The empty
        // pair, the empty key of ":5" and the empty value of "x:" are dropped, while "url:a:b"
        // keeps "a:b". Numbers become floats, so score:120 gives 120f, and Google gets the raw
        // message.
        AnalyticsManager.LogEvent(AnalyticsEvents.LevelComplete, "score:120;;time:35.5;mode:easy;:5;x:;url:a:b");
        Assert.Equal("event LevelComplete / score:120;;time:35.5;mode:easy;:5;x:;url:a:b /  / 0", Assert.Single(google));
        IDictionary<string, object> data = Assert.Single(UnityAnalytics.Sent).data;
        // The keys keep the order they have in the message.
        Assert.Equal(new[] { "score", "time", "mode", "url" }, data.Keys);
        Assert.Equal(120f, data["score"]);
        Assert.Equal(35.5f, data["time"]);
        Assert.Equal("easy", data["mode"]);
        Assert.Equal("a:b", data["url"]);

        // A device whose locale writes a decimal comma sends the same numbers.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        // This is a copy of the invariant culture with the decimal and group separators swapped.
        // It is made current and restored in finally, so later tests keep their culture.
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = comma;
        try
        {
            AnalyticsManager.LogEvent(AnalyticsEvents.LevelComplete, "time:35.5");
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
        // The engine still gets 35.5, so number parsing does not follow the current culture.
        Assert.Equal(35.5f, UnityAnalytics.Sent[1].data["time"]);
    }

    [Fact]
    public void UnknownEventsAndEmptyRequiredMessagesSendNothing()
    {
        var google = Google();
        // The value 99 matches no event, so neither sink gets anything.
        AnalyticsManager.LogEvent((AnalyticsEvents)99, "x");
        Assert.Empty(UnityAnalytics.Sent);
        // Without a message, Custom and LevelComplete send nothing to Google. The engine still
        // records Custom with an empty message and LevelComplete with no data.
        AnalyticsManager.LogEvent(AnalyticsEvents.Custom);
        AnalyticsManager.LogEvent(AnalyticsEvents.LevelComplete);
        Assert.Empty(google);
        Assert.Equal(new[] { "Custom message=", "LevelComplete " }, Enumerable.Range(0, 2).Select(Unity));
    }

    [Fact]
    public void DebugLinesPrintOnlyWhenTheSettingIsOn()
    {
        AnalyticsManager.LogEvent(AnalyticsEvents.LevelComplete, "mode:easy");
        Assert.DoesNotContain(Engine.Log, l => l.Contains("AnalyticsManager"));
        // With the setting on, each LogEvent prints its call and then one line for each parameter
        // naming its type.
        ProjectSettingsManager.settings.analytics_manager_debug = true;
        AnalyticsManager.LogEvent(AnalyticsEvents.LevelComplete, "mode:easy");
        Assert.Equal(new[] { "AnalyticsManager :: LogEvent ( LevelComplete, mode:easy )", "AnalyticsManager :: LevelComplete param mode is string" },
            Engine.Log.Where(l => l.Contains("AnalyticsManager")));
    }
}
