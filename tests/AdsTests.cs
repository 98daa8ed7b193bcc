/*
 * Exercises the game's ad layer inside the simulated engine. Each test builds the objects under
 * test (the mediation screen, ManagerGoogle with the banner collider, or providers made directly)
 * and advances frames with Engine.Step or Engine.Run. It then checks the AdService lines in
 * Engine.Log, the button labels and the collider sizes. Loads, shows and closings are expected to
 * land a frame or more after the call, which is why steps sit between each action and its check.
 * An empty Engine.Errors at the end means nothing was logged through Debug.LogError or
 * LogException during the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveFen;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// These are the ids the service log lines are compared with: Banner is expected for the AdMob
    /// banner and also for ChartBoost's banner, and Inter for the AdMob interstitial.
    /// </summary>
    const string Banner = "ca-app-pub-3940256099942544/6300978111", Inter = "ca-app-pub-3940256099942544/4411468910";

    /// <summary>
    /// AdService.FailLoads is static, so it is cleared here, before the base cleanup, even when a
    /// test stops midway after setting it.
    /// </summary>
    public override void Dispose()
    {
        AdService.FailLoads = false;
        base.Dispose();
    }

    /// <summary>
    /// Makes MediationTest the scene object, with a Dropdown child and six position buttons in the
    /// order listed, so navi_buttons[0] is TopLeft. The object is switched on only after
    /// navi_buttons is set, and one frame is stepped before any test reads the dropdown.
    /// </summary>
    static MediationTest BuildScreen()
    {
        var t = Scene<MediationTest>();
        Make<Dropdown>("Dropdown", t.transform);
        t.navi_buttons = new[] { "TopLeft", "TopCenter", "TopRight", "BottomLeft", "BottomCenter", "BottomRight" }
            .Select(n => Make<Button>(n, t.transform)).ToArray();
        t.gameObject.SetActive(true);
        Engine.Step();
        return t;
    }

    /// <summary>
    /// Picks a network by its label: the index of the first option with that text goes to
    /// OnDropdownChange. With the list checked in the first test, "AdMob" gives 1, and a label that
    /// is not listed gives -1.
    /// </summary>
    static void Pick(MediationTest t, string net) =>
        t.OnDropdownChange(t.GetComponentInChildren<Dropdown>().options.FindIndex(o => o.text == net));

    /// <summary>
    /// Compares with Vector2's == operator and puts both vectors in the failure message.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual) => Assert.True(expected == actual, expected + " != " + actual);

    [Fact]
    public void MediationTestLoadsThePickedNetworkShowsItsAdsMovesTheBannerAndGoesToGame()
    {
        var t = BuildScreen();
        var options = t.GetComponentInChildren<Dropdown>().options;
        Assert.Equal(22, options.Count);
        Assert.Equal(new[] { "None", "AdMob", "MobFoxSDK" }, options.Take(3).Select(o => o.text));
        Assert.Equal("Inter is loading", t.inter_btn_lbl.text);
        Assert.Equal("Rewarded is loading", t.rewarded_btn_lbl.text);
        Pick(t, "AdMob");
        Engine.Step();
        Engine.Step();
        Assert.Equal("Show inter", t.inter_btn_lbl.text);
        Assert.Equal("Show rewarded", t.rewarded_btn_lbl.text);
        // Loading alone shows no banner; ShowBanner is what puts it on screen at Bottom_Centered.
        Assert.DoesNotContain(Engine.Log, l => l.Contains(" shown at "));
        t.ShowBanner();
        Assert.Equal("Hide banner", t.banner_lbl.text);
        Assert.Equal("AdService: banner " + Banner + " shown at Bottom_Centered (320 : 50)", Engine.Log.Last());
        // navi_buttons[0] is TopLeft, so the banner is expected to move there within two frames
        // and keep its 320 by 50 size.
        t.navi_buttons[0].onClick.Invoke();
        Engine.Step();
        Engine.Step();
        Assert.Equal("AdService: banner " + Banner + " shown at Top_Left (320 : 50)", Engine.Log.Last());
        // Showing the interstitial is expected to close it within two frames and set its label
        // back to loading. One more frame brings the next load, so the label reads Show again.
        t.ShowInter();
        Engine.Step();
        Engine.Step();
        Assert.Equal("Inter is loading", t.inter_btn_lbl.text);
        Assert.Contains("AdService: " + Inter + " closed", Engine.Log);
        Engine.Step();
        Assert.Equal("Show inter", t.inter_btn_lbl.text);
        t.ShowRewarded();
        // Fifty milliseconds is enough for the rewarded ad to show and close; its id is compared
        // as a literal.
        Engine.Run(0.05f);
        Assert.Contains("AdService: ca-app-pub-3940256099942544/5224354917 closed", Engine.Log);
        t.GoToGame();
        // GoToGame hides the banner and then requests InitScene. SceneManager.LoadScene logs that
        // request, so the hide line is second from last.
        Assert.Equal("AdService: banner " + Banner + " hidden", Engine.Log[^2]);
        Engine.Step();
        Assert.Equal("InitScene", SceneManager.GetActiveScene().name);
        // The scene change destroys each root object not kept through DontDestroyOnLoad, so the
        // screen object converts to false as a destroyed object.
        Assert.False(t);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PickedIdsGoToTheirParamsByNameNoneChangesNothingAndTheLogDropsItsOldest6000Chars()
    {
        var t = BuildScreen();
        // The log is filled with 16001 x characters so that the kept part can be counted
        // afterwards.
        t.logger.text = new string('x', 16001);
        Pick(t, "None");
        // Picking None is expected to leave the log untouched, even after a tenth of a second.
        Engine.Run(0.1f);
        Assert.Equal(16001, t.logger.text.Length);
        Pick(t, "Kidoz");
        Engine.Step();
        // After Kidoz is picked the oldest 6000 characters are dropped: 16001 - 6000 = 10001 x
        // characters remain at the front, and the provider's start-up lines follow them.
        Assert.Equal(10001, t.logger.text.TakeWhile(c => c == 'x').Count());
        Assert.Contains("FenveFen.GoogleAdsProvider banner initialised", t.logger.text);
        Engine.Step();
        // Kidoz's ids reach the service under the names of its own params, one for each ad kind.
        foreach (string id in new[] { "KIDOZ_BANNER_ID", "KIDOZ_INTERSTITIAL_ID", "KIDOZ_REWARDED_ID" })
            Assert.Contains("AdService: " + id + " loaded", Engine.Log);
        Assert.Equal("Show rewarded", t.rewarded_btn_lbl.text);
        // Switching to ChartBoost resets the rewarded label at once, and the label still reads
        // loading a tenth of a second later. Meanwhile its interstitial loads and its banner uses
        // the Banner id.
        Pick(t, "ChartBoost");
        Assert.Equal("Rewarded is loading", t.rewarded_btn_lbl.text);
        Engine.Run(0.1f);
        Assert.Equal("Rewarded is loading", t.rewarded_btn_lbl.text);
        Assert.Equal("Show inter", t.inter_btn_lbl.text);
        Assert.Contains("AdService: " + Banner + " loaded", Engine.Log);
        Assert.Contains("AdService: CHARTBOOST_INTERSTITIAL_ID loaded", Engine.Log);
    }

    [Fact]
    public void AFailedLoadRetriesAfterTheRequestIntervalEvenWhilePaused()
    {
        var t = BuildScreen();
        AdService.FailLoads = true;
        Pick(t, "AdMob");
        Engine.Step();
        Engine.Step();
        AdService.FailLoads = false;
        // With timeScale at 0 the stub's deltaTime is 0 while unscaled time still advances, so the
        // retry is expected to count unscaled time.
        Time.timeScale = 0;
        Engine.Run(9.9f);
        Assert.Equal("Inter is loading", t.inter_btn_lbl.text);
        Assert.DoesNotContain("AdService: " + Inter + " loaded", Engine.Log);
        // Together 9.9 + 0.2 = 10.1 seconds: 9.9 seconds is too early for the retry and 10.1 is
        // late enough, so the retry interval lies between the two.
        Engine.Run(0.2f);
        Assert.Equal("Show inter", t.inter_btn_lbl.text);
        Assert.Equal("Show rewarded", t.rewarded_btn_lbl.text);
    }

    [Fact]
    public void HomeAdsRotateTheirIdListsAndMidAdsUseTheirOwnParams()
    {
        var home = new HomeAdsProvider();
        // The list h1, h2 is expected to replace the "hi" interstitial id passed to Init.
        home.SetHomeAdsIDs(ProviderParams.HOMEADS_INTERSTITIAL_ID, new[] { "h1", "h2" });
        home.Init(true, true, true, new Dictionary<ProviderParams, string>
        {
            { ProviderParams.HOMEADS_BANNER_ID, "hb" }, { ProviderParams.HOMEADS_INTERSTITIAL_ID, "hi" }
        });
        Engine.Step();
        for (int i = 0; i < 2; i++)
        {
            Engine.Step();
            Assert.True(home.ShowInterstitialAd());
            Engine.Run(0.05f);
        }
        // Log lines read "AdService: id loaded", so word 1 of each line is the id. The banner hb
        // comes first, then h1 and h2, and then h1 again, so the list wraps after each shown
        // interstitial.
        Assert.Equal(new[] { "hb", "h1", "h2", "h1" }, Engine.Log.Where(l => l.EndsWith(" loaded")).Select(l => l.Split(' ')[1]));

        // Given both banner params, MidGoogleAdsProvider is expected to load its own MIDGAD banner
        // id rather than the GAD one.
        var mid = new MidGoogleAdsProvider();
        mid.Init(true, true, true, new Dictionary<ProviderParams, string>
        {
            { ProviderParams.GAD_BANNER_ID, "gb" }, { ProviderParams.MIDGAD_BANNER_ID, "mb" }
        });
        Engine.Step();
        Assert.Equal("AdService: mb loaded", Engine.Log.Last());
    }

    [Fact]
    public void BannerColliderCoversTheBannerUntilHiddenOrAdsAreBoughtOffWhichIsKept()
    {
        Make<Camera>();
        var g = Make<ManagerGoogle>();
        var col = Make<BannerPannelCollider>().GetComponent<BoxCollider2D>();
        Engine.Run(0.05f);
        Assert.Contains("AdService: banner GAD_BANNER_ID shown at Bottom_Centered (320 : 50)", Engine.Log);
        // The size is kept so the test can check that the collider gets the same size back when
        // the banner shows again.
        Vector2 size = new Vector2(3.0555556f, 0.5555556f);
        Near(size, col.size);
        Near(new Vector2(0, 0.2314815f), col.offset);
        Near(new Vector2(0, -5), col.transform.position);
        // Hiding the banner shrinks the collider to zero and logs the hide; showing the banner
        // again restores the earlier size.
        g.HideSmallBanner(true);
        Near(Vector2.zero, col.size);
        Assert.Equal("AdService: banner GAD_BANNER_ID hidden", Engine.Log.Last());
        g.HideSmallBanner(false);
        Near(size, col.size);
        // A paid SKU_ADMOB purchase is expected to hide the banner and zero the collider at once,
        // without any frame step.
        Store.Answer("SKU_ADMOB", PurchaseAnswer.Paid);
        BillingManager.Instance.Purchase(BillingManager.Products.SKU_ADMOB);
        Near(Vector2.zero, col.size);
        Assert.Equal("AdService: banner GAD_BANNER_ID hidden", Engine.Log.Last());

        // This starts a fresh run on the same DataPath. The purchase is expected to survive it, so
        // the banner never loads while rewarded ads stay ready.
        Engine.Reset(DataPath);
        Make<Camera>();
        g = Make<ManagerGoogle>();
        col = Make<BannerPannelCollider>().GetComponent<BoxCollider2D>();
        Engine.Run(0.05f);
        Near(Vector2.zero, col.size);
        Assert.DoesNotContain(Engine.Log, l => l.Contains("GAD_BANNER_ID"));
        Assert.True(g.IsRewardedReady());
    }

    [Fact]
    public void AdsSwitchedBackOnShowTheBannerAgain()
    {
        Make<Camera>();
        var g = Make<ManagerGoogle>();
        var col = Make<BannerPannelCollider>().GetComponent<BoxCollider2D>();
        Engine.Run(0.05f);
        // DisableAdmob zeroes the collider at once. After EnableAdmob, the banner needs a run of
        // frames to show again and restore the collider.
        g.DisableAdmob();
        Near(Vector2.zero, col.size);
        g.EnableAdmob();
        Engine.Run(0.05f);
        Assert.Equal("AdService: banner GAD_BANNER_ID shown at Bottom_Centered (320 : 50)", Engine.Log.Last());
        Near(new Vector2(3.0555556f, 0.5555556f), col.size);
    }

    [Fact]
    public void ANetworkChangeHidesTheBannerOnScreen()
    {
        var t = BuildScreen();
        Pick(t, "FB_c");
        Engine.Step();
        Engine.Step();
        t.ShowBanner();
        Assert.Equal("AdService: banner FB_C_BANNER_ID shown at Bottom_Centered (320 : 50)", Engine.Log.Last());
        // Picking another network hides the FB_c banner that is on screen and never hides the
        // Banner id, which was not shown.
        Pick(t, "Vungle_c");
        Assert.Contains("AdService: banner FB_C_BANNER_ID hidden", Engine.Log);
        Assert.DoesNotContain("AdService: banner " + Banner + " hidden", Engine.Log);
    }

    [Fact]
    public void RewardedVideoReportsCompletionThenClosingAndInteropHearsItOnTheNextFrame()
    {
        var g = Make<ManagerGoogle>();
        var heard = new List<string>();
        Action complete = () => heard.Add("complete"), closed = () => heard.Add("closed");
        Action interopComplete = () => heard.Add("interop complete"), interopClosed = () => heard.Add("interop closed");
        // These events are static, so the handlers are removed in finally; otherwise they would
        // keep firing in later tests.
        ManagerGoogle.OnRewardedComplete += complete;
        ManagerGoogle.OnRewardedClosed += closed;
        AdsInterop.OnRewardedCompleted += interopComplete;
        AdsInterop.OnRewardedClosed += interopClosed;
        try
        {
            // With false, the manager reports the closing at once and no completion. The interop
            // closing follows within two frames, by which time the ad is ready again.
            g.ShowRewardedVideoAd(false);
            Assert.Equal(new[] { "closed" }, heard);
            Engine.Step();
            Engine.Step();
            Assert.True(g.IsRewardedReady());
            Assert.Equal(new[] { "closed", "interop closed" }, heard);
            heard.Clear();
            // Shown through AdsInterop, the ad completes and closes within two frames. Interop
            // hears both on the next frame, in the same order.
            Assert.True(AdsInterop.ShowRewarded());
            Engine.Step();
            Engine.Step();
            Assert.Equal(new[] { "complete", "closed" }, heard);
            Engine.Step();
            Assert.Equal(new[] { "complete", "closed", "interop complete", "interop closed" }, heard);
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            ManagerGoogle.OnRewardedComplete -= complete;
            ManagerGoogle.OnRewardedClosed -= closed;
            AdsInterop.OnRewardedCompleted -= interopComplete;
            AdsInterop.OnRewardedClosed -= interopClosed;
        }
    }
}
