/*
 * Tests the starting-point scene controller ViewStartingPoint_1. Build creates it from scene
 * prefabs after setting Progress for the stage, the gift and the tools. Tests drive it by raising
 * Spine animation events and clicking its buttons, then advance time and check the active scene
 * name, the voice clips logged in Engine.Played, star and shop counts, and which preview and gift
 * objects are shown. The static flags catchCheat and AdService.FailLoads persist between tests, so
 * Dispose resets them.
 */
using System.Collections.Generic;
using System.Linq;
using FenveFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartingPointTests : GameTest
{
    /// <summary>
    /// Build creates one back and one fan object per name, in this order, so index 0 is Dog.
    /// </summary>
    static readonly string[] Thieves = { "Dog", "Batman", "Clown", "Giraffe", "Raccoon" };
    Character hero;
    Text stars, lypes;

    public override void Dispose()
    {
        ViewStartingPoint_1.catchCheat = false;
        AdService.FailLoads = false;
        base.Dispose();
    }

    static string Active => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Voice clips are the names starting with p-, plus Gif.
    /// </summary>
    static IEnumerable<string> Voices => Engine.Played.Where(n => n.StartsWith("p-") || n == "Gif");

    /// <summary>
    /// ads 0 creates no ad manager. ads 1 creates one whose loads fail, and 2 or more creates one
    /// whose loads succeed; the 0.1 s run gives it time to load before the scene is built.
    /// </summary>
    ViewStartingPoint_1 Build(int stage, bool gift = true, int ads = 0)
    {
        Progress.miniGames.CurentMiniGames = stage;
        Progress.game.isGift = gift;
        Progress.tutorial.isTutorialShopReal = true;
        Make<Camera>();
        if (ads > 0)
        {
            AdService.FailLoads = ads == 1;
            Make<ManagerGoogle>();
            Engine.Run(0.1f);
        }
        hero = Scene<Character>();
        hero.gameObject.SetActive(true);
        Scene<ChoseThief>().gameObject.SetActive(true);
        Scene<WhitnessPreviw>().gameObject.SetActive(true);
        var ps = Scene<PanelStars>();
        ps.gameObject.SetActive(true);
        stars = ps.txtStars;
        var pl = Scene<PanelLype>();
        pl.gameObject.SetActive(true);
        lypes = pl.txtLype;
        var v = Scene<ViewStartingPoint_1>();
        v.messageView.curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2));
        v.messageView.PanelShopReal.SetActive(false);
        v.proector.gameObject.SetActive(false);
        v.PreviewFinish.SetActive(false);
        // Adds the skins the gift animation switches to by name, so selecting them succeeds.
        foreach (string s in new[] { "SimpleMagnify", "Awl", "AllGifts" })
            v.animGift.Skeleton.data.skins.Add(new Spine.Skin(s));
        v.backs = Thieves.Select(n => MakeInactive<Transform>(n, v.transform).gameObject).ToList();
        v.fanElemens = Thieves.Select(n => MakeInactive<Transform>(n, v.transform).gameObject).ToList();
        v.gameObject.SetActive(true);
        // One step lets the components' startup run before the test drives them.
        Engine.Step();
        return v;
    }

    [Fact]
    public void FirstVisitOpensGiftThenTalksAndLoadsMiniGame1()
    {
        // On stage 1 without a gift, the first thief is Dog and the gift box is shown.
        var v = Build(1, false);
        Assert.Equal("Dog", Progress.game.thief);
        Assert.True(v.Gift.gameObject.activeSelf);
        // The box-open event grants one silver and updates the counter text to 1.
        v.animGift.AnimationState.RaiseEvent("OpenBoxAnimStop");
        Assert.Equal(1, Progress.shop.Silver.count);
        Assert.Equal("1", lypes.text);
        Assert.False(v.Gift.gameObject.activeSelf);
        Engine.Run(2.5f);
        Assert.True(Progress.game.isGift);
        // Once the gift flag is set, a second open event grants nothing more.
        v.animGift.AnimationState.RaiseEvent("OpenBoxAnimStop");
        Assert.Equal(1, Progress.shop.Silver.count);
        // The scene is still Scene at 10.5 s and MiniGame_1 by 11.5 s.
        Engine.Run(8f);
        Assert.Equal("Scene", Active);
        Engine.Run(1f);
        Assert.Equal("MiniGame_1", Active);
        // The third voice is drawn from four options, so it is left out of the fixed sequence here
        // and checked against its set on the next line.
        Assert.Equal(new[] { "Gif", "p-119", "p-94" }, Voices.Where(n => n != Voices.ElementAt(2)));
        Assert.Contains(Voices.ElementAt(2), new[] { "p-89", "p-90", "p-91", "p-92" });
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StagesShowTheirPreviewsAndStage1PicksTheNextUncaughtThief()
    {
        var v = Build(1);
        var previews = new[] { v.PreviewMiniGame1, v.PreviewMiniGame2, v.PreviewMiniGame3, v.PreviewMiniGame4, v.PreviewMiniGame5, v.PreviewFinish };
        // Each stage from 1 to 6 shows only its own preview, with 6 showing the finish preview.
        // Only stage 2 switches to Background2, shows the first fan element and hides the first
        // back.
        for (int stage = 1; stage <= 6; stage++)
        {
            v.Background1.SetActive(false);
            Progress.miniGames.CurentMiniGames = stage;
            ViewStartingPoint_1.OnShowPreviewMiniGame();
            Assert.Equal(previews.Select((p, i) => i == stage - 1), previews.Select(p => p.activeSelf));
            Assert.Equal(stage != 2, v.Background1.activeSelf);
            Assert.Equal(stage == 2, v.Background2.activeSelf);
            Assert.True(stage != 2 || v.fanElemens[0].activeSelf && !v.fanElemens[1].activeSelf);
            Assert.Equal(stage != 2, v.backs[0].activeSelf);
        }
        Assert.False(ViewStartingPoint_1.catchCheat);
        Progress.miniGames.CurentMiniGames = 1;
        var picked = new List<string>();
        // With catchCheat cleared, each stage-1 preview picks the next uncaught thief after the
        // current one; once all are caught, the pick here comes back to Dog.
        for (int i = 0; i < 5; i++)
        {
            ViewStartingPoint_1.catchCheat = false;
            ViewStartingPoint_1.OnShowPreviewMiniGame();
            picked.Add(Progress.game.thief);
            Progress.thiefs.GetThief(Progress.game.thief).Caught = true;
        }
        Assert.Equal(new[] { "Batman", "Clown", "Giraffe", "Raccoon", "Dog" }, picked);
        Progress.thiefs.Clown.Caught = false;
        // catchCheat, still set by the previous call, keeps the thief unchanged even though Clown
        // is free again.
        ViewStartingPoint_1.OnShowPreviewMiniGame();
        Assert.Equal("Dog", Progress.game.thief);
        ViewStartingPoint_1.catchCheat = false;
        ViewStartingPoint_1.OnShowPreviewMiniGame();
        Assert.Equal("Clown", Progress.game.thief);
        Progress.thiefs.Clown.Caught = true;
        ViewStartingPoint_1.catchCheat = false;
        ViewStartingPoint_1.OnShowPreviewMiniGame();
        // With every thief caught, the pick is still one of the five names.
        Assert.Contains(Progress.game.thief, Thieves);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(2, "LookMagnStopAnim", 2f, 0.2f)]
    [InlineData(3, "StepSound", 2f, 10.6f)]
    [InlineData(4, null, 5.8f, 0.3f)]
    [InlineData(5, null, 2.8f, 0.3f)]
    public void StageWithItsToolStartsAndLoadsItsMiniGame(int stage, string animEvent, float before, float after)
    {
        // Each stage gets its tool: gold for stage 2, one silver for stage 3, and Dog bought for
        // the rest. The before time must pass without a load, and stages 2 and 3 also need the
        // hero's animation event before the after time brings the load.
        Progress.game.thief = "Dog";
        Progress.shop.Gold.Bought = stage == 2;
        Progress.shop.Silver.count = stage == 3 ? 1 : 0;
        Progress.shop.Dog.Bought = true;
        Build(stage);
        Engine.Run(before);
        Assert.Equal("Scene", Active);
        if (animEvent != null)
            hero.ani.state.RaiseEvent(animEvent);
        Engine.Run(after);
        Assert.Equal("MiniGame_" + stage, Active);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HeroSwitchedOffAndOnStillEndsHisLookAndLoadsMiniGame2()
    {
        Progress.game.thief = "Dog";
        Progress.shop.Gold.Bought = true;
        Build(2);
        Engine.Run(0.1f);
        // Switching the hero off and on partway through his look must not stop the event from
        // ending it.
        hero.gameObject.SetActive(false);
        hero.gameObject.SetActive(true);
        Engine.Run(1.9f);
        hero.ani.state.RaiseEvent("LookMagnStopAnim");
        Engine.Run(0.2f);
        Assert.Equal("MiniGame_2", Active);
    }

    [Theory]
    [InlineData(2, 15, "p-121", false)]
    [InlineData(2, 9, "p-123", true)]
    [InlineData(5, 55, "p-122", false)]
    [InlineData(5, 49, "p-124", true)]
    public void WithoutToolStarsBuyItOrTheRealShopIsOffered(int stage, int starsHeld, string voice, bool shop)
    {
        Progress.game.thief = "Dog";
        // Without the tool, stars pay for it when enough are held: 15 − 10 leaves 5 on stage 2 and
        // 55 − 50 leaves 5 on stage 5. With 9 or 49 stars nothing is spent, the real shop opens
        // and the gift stays hidden.
        Progress.game.stars = starsHeld;
        var v = Build(stage);
        Engine.Run(1.2f);
        Assert.Contains(voice, Voices);
        Assert.Equal(shop, v.messageView.PanelShopReal.activeSelf);
        Assert.Equal(shop, !v.Gift.gameObject.activeSelf);
        Assert.Equal(shop ? starsHeld : 5, Progress.game.stars);
        Assert.Equal(Progress.game.stars.ToString(), stars.text);
        if (shop)
            return;
        // The gift shows the skin of the bought tool, and the tool is recorded in progress.
        Assert.Equal(stage == 2 ? "SimpleMagnify" : "Awl", v.animGift.Skeleton.Skin.name);
        Assert.True(stage == 2 ? Progress.shop.Silver.count == 1 : Progress.thiefs.Dog.ObjectAvailable && Progress.shop.Dog.Bought);
        Engine.Run(4.2f);
        Assert.False(v.Gift.gameObject.activeSelf);
        if (stage == 2)
            hero.ani.state.RaiseEvent("LookMagnStopAnim");
        Engine.Run(3.1f);
        Assert.Equal("MiniGame_" + stage, Active);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RealShopYesIsUnpaidSoProjectorVideoOpensTheGift()
    {
        // With ads loading, Yes in the real shop leaves SKU_ADMOB unpaid, so the projector opens
        // instead, and its Yes button becomes usable only after about 1.1 s.
        var v = Build(3, ads: 2);
        Engine.Run(1.2f);
        v.messageView.btnYesShopReal.onClick.Invoke();
        Assert.True(v.proector.gameObject.activeSelf);
        Assert.False(v.YesProector.enabled);
        Engine.Run(1.1f);
        Assert.True(v.YesProector.enabled);
        Assert.True(Progress.tutorial.isTutorialPlayVideo);
        Assert.Equal(new[] { "p-123", "p-128", "p-126", "p-127" }, Voices);
        // Watching the video grants one silver and shows the gift, which then leads to MiniGame_3.
        v.YesProector.onClick.Invoke();
        Engine.Run(0.1f);
        Assert.Equal(1, Progress.shop.Silver.count);
        Assert.True(v.Gift.gameObject.activeSelf);
        hero.ani.state.RaiseEvent("StepSound");
        Engine.Run(15f);
        Assert.Equal("MiniGame_3", Active);
        Assert.False(BillingManager.IsProductPurchased(BillingManager.Products.SKU_ADMOB));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(2, 1, false, "startingPoint_1")]
    [InlineData(2, 2, true, "startingPoint_1")]
    [InlineData(5, 0, true, "MiniGame_5")]
    public void RealShopNoLeadsToProjectorOrReplay(int stage, int ads, bool projector, string next)
    {
        Progress.game.thief = "Dog";
        // Depending on stage and ad setup, No either shows the projector, whose No is then
        // clicked, or skips it; afterwards stage 2 returns to startingPoint_1 and stage 5 loads
        // MiniGame_5.
        var v = Build(stage, ads: ads);
        Engine.Run(1.2f);
        v.messageView.btnNOShopReal.onClick.Invoke();
        Assert.Equal(projector, v.proector.gameObject.activeSelf);
        if (projector)
            v.NoProector.onClick.Invoke();
        Engine.Run(4.5f);
        Assert.Equal(next, Active);
        Assert.Equal(stage == 5 ? 5 : 4, Progress.miniGames.CurentMiniGames);
        Assert.Empty(Engine.Errors);
    }
}
