/*
 * Tests for the main menu's hidden test panel. TestMenu builds the controller with a ManagerGoogle
 * present and the test button hidden, so each test starts from that state. The tests check that
 * tapping reset unlocks the panel, and that the catch, unlock and reset buttons rewrite Progress.
 * They also check that ads turn on by banner size and that Quickstart loads the first level.
 */
using FenveFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TestMenuTests : GameTest
{
    static MainMenuController TestMenu()
    {
        Make<ManagerGoogle>();
        var m = Scene<MainMenuController>();
        m.testButton.SetActive(false);
        m.gameObject.SetActive(true);
        return m;
    }

    /// <summary>
    /// catchCheat and the loaded language are static, so they are cleared here or they would leak
    /// into the next test.
    /// </summary>
    public override void Dispose()
    {
        ViewStartingPoint_1.catchCheat = false;
        base.Dispose();
        AudioConfig.instance.ClearLan();
    }

    /// <summary>
    /// Ads count as on when the banner reports a nonzero pixel size.
    /// </summary>
    static bool AdsOn => ManagerGoogle.Instance.GetBannerSizeInPX() != Vector2.zero;

    [Fact]
    public void TestMenuShowsTestButtonsSetsThiefsAndQuickstarts()
    {
        var m = TestMenu();
        // After 5.1 seconds the menu's most recent sound must be "p-1".
        Engine.Run(5.1f);
        Assert.Equal("p-1", Engine.Played[^1]);
        OfficeView.firstPhaze = true;
        // Fourteen taps leave the button hidden and the fifteenth shows it, so the unlock
        // threshold is exactly fifteen taps.
        for (int i = 0; i < 14; i++)
            m.reset.onClick.Invoke();
        Assert.False(m.testButton.activeSelf);
        m.reset.onClick.Invoke();
        Assert.True(m.testButton.activeSelf);
        Assert.False(OfficeView.firstPhaze);

        // Both flags are set first so the test can prove the catch button clears them.
        Progress.thiefs.Clown.Caught = Progress.thiefs.Clown.ObjectAvailable = true;
        m.btnCatchClown.onClick.Invoke();
        Assert.Equal(("Clown", 2), (Progress.game.thief, Progress.game.InxThiefs));
        Assert.False(Progress.thiefs.Clown.Caught || Progress.thiefs.Clown.ObjectAvailable);
        var t = Progress.tutorial;
        Assert.True(t.isTutorialOffice && t.isTutorialMiniGame1 && t.isTutorialMiniGame2 && t.isTutorialMiniGame4
            && t.isTutorialPlayVideo && t.isTutorialShopReal && Progress.game.isGift && ViewStartingPoint_1.catchCheat);

        // SetLype(0) marks every listed thief's shop item as bought and its object as available,
        // buys Gold, and leaves ads off.
        m.SetLype(0);
        foreach (string n in new[] { "Batman", "Clown", "Dog", "Giraffe", "Raccoon" })
            Assert.True(Progress.shop.GetShopItem(n).Bought && Progress.thiefs.GetThief(n).ObjectAvailable);
        Assert.True(Progress.shop.Gold.Bought);
        Assert.False(AdsOn);

        m.resetProgress.onClick.Invoke();
        Assert.Equal(-1, Progress.game.InxThiefs);
        Assert.False(Progress.shop.Gold.Bought || Progress.tutorial.isTutorialOffice);

        // Switching to Russian must make Sounds load from the Russian folder, checked at slots 0
        // and 7.
        Languages.SetLanguage(Languages.Language.Russian);
        Assert.Same(Resources.Load("Sounds/MultiLanguage/Russian/p-1"), m.Sounds[0]);
        Assert.Same(Resources.Load("Sounds/MultiLanguage/Russian/p-105"), m.Sounds[7]);

        m.Quickstart();
        // One engine step is enough for the scene change to finish.
        Engine.Step();
        Assert.Equal("startingPoint_1", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachCatchButtonSetsItsThiefDogKeepsTutorialsGiraffeTurnsAdsOn()
    {
        var m = TestMenu();
        m.SetLype(0);
        // The indices 0, 1, 3 and 4 skip 2, which the clown button takes in the first test.
        foreach (var (b, thief, inx) in new[] { (m.btnCatchDog, "Dog", 0), (m.btnCatchCat, "Batman", 1),
            (m.btnCatchGiraffe, "Giraffe", 3), (m.btnCatchRaccoon, "Raccoon", 4) })
        {
            b.onClick.Invoke();
            Assert.Equal((thief, inx), (Progress.game.thief, Progress.game.InxThiefs));
            Assert.False(Progress.thiefs.GetThief(thief).ObjectAvailable);
            // Only the Dog button leaves the office tutorial unfinished.
            Assert.Equal(thief != "Dog", Progress.tutorial.isTutorialOffice);
            // The order matters: ads come on at Giraffe (index 3) and stay on for Raccoon (index
            // 4).
            Assert.Equal(inx >= 3, AdsOn);
        }
        m.SetLype(0);
        m.btn5MiniGame.onClick.Invoke();
        Assert.True(AdsOn);
    }

    [Fact]
    public void ReenabledTestMenuCountsEachTapOnce()
    {
        var m = TestMenu();
        for (int i = 0; i < 7; i++)
            m.reset.onClick.Invoke();
        m.gameObject.SetActive(false);
        m.gameObject.SetActive(true);
        for (int i = 0; i < 7; i++)
            m.reset.onClick.Invoke();
        Assert.False(m.testButton.activeSelf);
        m.reset.onClick.Invoke();
        Assert.True(m.testButton.activeSelf);
    }

    [Fact]
    public void QuickstartGoesThroughTheSceneLoaderWhenThereIsOne()
    {
        var m = TestMenu();
        // When a SceneLoader exists, Quickstart must hand it startingPoint_1 as its target rather
        // than loading the scene directly.
        var loader = Make<SceneLoader>();
        m.Quickstart();
        Engine.Step();
        Assert.Equal(Scenes.startingPoint_1, loader.GetTargetScene());
        Assert.Equal("startingPoint_1", SceneManager.GetActiveScene().name);
    }
}
