/*
 * Tests MessageView, the panel shown after a mini-game. Build sets the stage counter, creates a
 * PanelStars whose text receives the star total, then builds the view with 10 left and 10 right
 * rank markers, 5 win badges, 5 mini-game cards and a curve, hides every sub-panel and activates
 * it. The tests cover counting up the result on the win panel, the progress bar across ranks,
 * where Next, Shop and Skip lead for each stage, the mini-game and purchase-confirm panels, the
 * real shop's voice chain, and the panel shown when offline.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenveFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MessageViewTests : GameTest
{
    /// <summary>
    /// This is the PanelStars text, which is expected to show the new total once counting ends.
    /// </summary>
    Text stars;

    static string Active => SceneManager.GetActiveScene().name;

    static List<GameObject> Hidden(MessageView m, string name, int n) =>
        Enumerable.Range(0, n).Select(i => MakeInactive<Transform>(name + i, m.transform).gameObject).ToList();

    MessageView Build(int stage = 1)
    {
        Progress.miniGames.CurentMiniGames = stage;
        var ps = Scene<PanelStars>();
        ps.gameObject.SetActive(true);
        stars = ps.txtStars;
        var m = Scene<MessageView>();
        m.LeftRangs = Hidden(m, "L", 10);
        m.RightRangs = Hidden(m, "R", 10);
        m.WimGame = Hidden(m, "W", 5);
        m.MiniGames = Hidden(m, "G", 5);
        // A curve rising from 1 to 2 at 0.5 and back to 1 at 1.
        m.curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 2), new Keyframe(1, 1));
        foreach (var p in new[] { m.Message, m.PanelWin, m.PanelMiniGames, m.PanelConfirPurchase, m.PanelShopReal, m.PanelWIFI })
            p.SetActive(false);
        m.gameObject.SetActive(true);
        return m;
    }

    /// <summary>
    /// Returns the index of the first active object, or -1 if none is active.
    /// </summary>
    static int Shown(List<GameObject> l) => l.FindIndex(g => g.activeSelf);

    [Fact]
    public void WinPanelCountsStarsFillsRankAndNextLoadsStartingPoint()
    {
        Progress.game.stars = 5;
        var m = Build(3);
        // For game 2 at 19 s the test expects 37 gained: stars go from 5 to 42, experience from 0
        // to 37, and 37 becomes the best result.
        m.ShowPanelWin(2, 19);
        Assert.Equal(42, Progress.game.stars);
        Assert.Equal(37, Progress.game.exp);
        Assert.True(m.Message.activeSelf && m.PanelWin.activeSelf);
        Assert.Equal("37", m.txtBestResult.text);
        // At 37 experience, left rank 0, right rank 1 and badge index 1 (game 2) are active.
        Assert.Equal((0, 1, 1), (Shown(m.LeftRangs), Shown(m.RightRangs), Shown(m.WimGame)));
        var counted = new List<string> { "" };
        // Over 180 frames, each new text is recorded once, showing the count going up in tens to
        // 30 and then in ones to 37.
        for (int i = 0; i < 180; i++)
        {
            Engine.Step();
            if (counted.LastOrDefault() != m.txtCurrentResult.text)
                counted.Add(m.txtCurrentResult.text);
        }
        Assert.Equal(new[] { "", "0", "10", "20", "30", "31", "32", "33", "34", "35", "36", "37" }, counted);
        Assert.Equal("42", m.txtTotalStars.text);
        Assert.Equal("37", m.txtExp.text);
        Assert.Equal("42", stars.text);
        Assert.InRange(m.imgProgress.fillAmount, 0.37f, 0.376f);
        Assert.Equal("Idle", m.gra.AnimationState.GetCurrent(0).name);
        Assert.Contains("p-99", Engine.Played);
        m.btnNext.onClick.Invoke();
        Engine.Step();
        // At stage 3, Next loads startingPoint_1.
        Assert.Equal("startingPoint_1", Active);
        Assert.Equal("P_18", Engine.Played.Last());
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The columns are starting experience, time, stars gained, final bar fill and final left rank.
    /// The best result is set to 40 beforehand, above the 37 gained, so the best text stays "40".
    /// </summary>
    [Theory]
    [InlineData(90, 19, 37, 0.18f, 1)]
    [InlineData(2800, 19, 37, 1f, 8)]
    [InlineData(10, 0, 0, 0.1f, 0)]
    public void WinPanelBarAcrossRanksAtTheLastRankAndOutOfTime(int exp, float time, int got, float fill, int rank)
    {
        Progress.game.exp = exp;
        Progress.miniGames.GetMiniGame(2).BestResult = 40;
        var m = Build(3);
        m.ShowPanelWin(2, time);
        var fills = new List<float>();
        for (int i = 0; i < 400; i++)
        {
            Engine.Step();
            fills.Add(m.imgProgress.fillAmount);
        }
        Assert.Equal(exp + got, Progress.game.exp);
        Assert.Equal(got, Progress.game.stars);
        Assert.Equal(got.ToString(), m.txtCurrentResult.text);
        Assert.Equal("40", m.txtBestResult.text);
        Assert.InRange(fills.Last(), fill, fill + 0.006f);
        // The bar passes 1 only for the 90 start, where 90 + 37 = 127 crosses into rank 1 and ends
        // near 0.18. At 2800 the bar stays full at rank 8.
        Assert.Equal(exp == 90, fills.Max() > 1);
        // The last active left marker is the rank, and the right one is the next rank.
        Assert.Equal((rank, rank + 1), (m.LeftRangs.FindLastIndex(g => g.activeSelf), m.RightRangs.FindLastIndex(g => g.activeSelf)));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NextSkipAndShopGoWhereTheStageSays()
    {
        // Stage 1 Next goes to Office. Shop records the scene to come back to: Office at stage 1
        // and startingPoint_1 at stage 2.
        Build(1).btnNext.onClick.Invoke();
        Engine.Step();
        Assert.Equal("Office", Active);
        Build(1).btnShop.onClick.Invoke();
        Engine.Step();
        Assert.Equal(("Shop", Scenes.Office), (Active, Progress.game.onShopClick));
        Build(2).btnShop.onClick.Invoke();
        Engine.Step();
        Assert.Equal(("Shop", Scenes.startingPoint_1), (Active, Progress.game.onShopClick));
        var m = Build(2);
        int previews = 0;
        System.Action count = () => previews++;
        // The static event is unsubscribed right after the click so the counter cannot leak into
        // later tests.
        ViewStartingPoint_1.OnShowPreviewMiniGame += count;
        m.Message.SetActive(true);
        m.btnSkip.onClick.Invoke();
        ViewStartingPoint_1.OnShowPreviewMiniGame -= count;
        // At stage 2, Skip advances to stage 3, raises one preview and hides the message.
        Assert.Equal((3, 1, false), (Progress.miniGames.CurentMiniGames, previews, m.Message.activeSelf));
        Progress.miniGames.CurentMiniGames = 6;
        // At stage 6, Skip resets the counter to 1 and loads Office.
        m.btnSkip.onClick.Invoke();
        Engine.Step();
        Assert.Equal((1, "Office"), (Progress.miniGames.CurentMiniGames, Active));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MiniGamesPanelPlaysStartLineAndPlayRaisesClickConfirmRunsOnYes()
    {
        var m = Build();
        // ShowPanelMiniGames is private, so it is called through reflection.
        var show = typeof(MessageView).GetMethod("ShowPanelMiniGames", BindingFlags.Instance | BindingFlags.NonPublic);
        int played = 0;
        System.Action<int> play = n => played = n;
        MessageView.OnBtnPlayClick += play;
        foreach (int n in new[] { 3, 4, 5 })
        {
            // For stages 3 to 5 the panel shows card n - 1, and Play raises OnBtnPlayClick with n
            // and hides the message.
            show.Invoke(m, new object[] { n });
            Engine.Step();
            Assert.True(m.PanelMiniGames.activeSelf && m.MiniGames[n - 1].activeSelf);
            m.btnPlayMiniGames.onClick.Invoke();
            Assert.Equal(n, played);
            Assert.False(m.Message.activeSelf);
        }
        MessageView.OnBtnPlayClick -= play;
        // Each panel plays its own start line, in this order.
        Assert.Equal(new[] { "p-100", "p-107", "p-57" }, Engine.Played.Where(c => c.StartsWith("p-")));
        int yes = 0;
        // No closes without running the action. A second confirm answered Yes runs it exactly
        // once.
        m.ShowConfirPurchase(() => yes++);
        Assert.True(m.PanelConfirPurchase.activeSelf);
        m.btnNO.onClick.Invoke();
        m.ShowConfirPurchase(() => yes++);
        m.btnYes.onClick.Invoke();
        Assert.Equal((1, false, false), (yes, m.Message.activeSelf, m.PanelConfirPurchase.activeSelf));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RealShopFirstRunVoiceChainPulsesButtons()
    {
        var m = Build(2);
        // Both buttons stay disabled while the voice chain plays: Yes pulses at 1.5 s, No by 2.5
        // s, then both are enabled and the shop tutorial is marked as seen.
        m.ShowShopReal();
        Assert.True(m.PanelShopReal.activeSelf);
        Assert.False(m.btnYesShopReal.enabled || m.btnNOShopReal.enabled);
        Engine.Run(1.5f);
        Assert.True(m.btnYesShopReal.transform.localScale.x > 1);
        Assert.False(m.btnYesShopReal.enabled);
        Engine.Run(1f);
        Assert.True(m.btnNOShopReal.transform.localScale.x > 1);
        Assert.True(m.btnYesShopReal.enabled && m.btnNOShopReal.enabled && Progress.tutorial.isTutorialShopReal);
        Assert.Equal(new[] { "p-128", "p-129", "p-130" }, Engine.Played);
        int yes = 0;
        System.Action onYes = () => yes++;
        MessageView.OnYesShopReal += onYes;
        m.btnYesShopReal.onClick.Invoke();
        MessageView.OnYesShopReal -= onYes;
        Assert.Equal((1, false), (yes, m.PanelShopReal.activeSelf));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(3, 4, "startingPoint_1")]
    [InlineData(5, 1, "Office")]
    [InlineData(4, 4, "Scene")]
    public void OfflineShowsNoConnectionPanelWhoseButtonJumpsStages(int stage, int after, string scene)
    {
        // With no network the shop shows the no-connection panel. Its button moves stage 3 to 4
        // (startingPoint_1), stage 5 to 1 (Office) and keeps stage 4 on "Scene".
        Application.internetReachability = NetworkReachability.NotReachable;
        var m = Build(stage);
        m.ShowShopReal();
        Assert.True(m.PanelWIFI.activeSelf && !m.PanelShopReal.activeSelf);
        m.btnNoInternet.onClick.Invoke();
        Engine.Step();
        Assert.Equal((after, scene), (Progress.miniGames.CurentMiniGames, Active));
        // Unity's overloaded null check is true for a destroyed view, so a view unloaded with its
        // scene also passes.
        Assert.False(m != null && m.Message.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
