/*
 * Tests the rate-me dialogue module: when ShowDialogue lets it open, which voice it plays, what
 * each button records in PlayerPrefs, and the scene-mode path through a separate scene. Build
 * makes the module with two one-second clips. Outside scene mode it also adds a panel with a plain
 * star, a positive star, a rate button and a close button. Click finds each button by object name
 * and invokes its onClick, and First throws if no such button exists.
 */
using System.Linq;
using FenveFen;
using RateMePlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RateMeTests : GameTest
{
    static RateMeModule Build(bool sceneMode = false)
    {
        var m = MakeInactive<RateMeModule>();
        m.scene_mode = sceneMode;
        // 44100 samples at 44100 Hz make a one-second clip.
        m.snd_en = AudioClip.Create("rate_en", 44100, 1, 44100, false);
        m.snd_ru = AudioClip.Create("rate_ru", 44100, 1, 44100, false);
        if (!sceneMode)
            m.rate_me_panel = Panel(m.transform).gameObject;
        m.gameObject.SetActive(true);
        return m;
    }

    static PanelScript Panel(Transform parent)
    {
        var p = MakeInactive<PanelScript>("Panel", parent);
        Make<StarScript>("Star1", p.transform);
        Make<StarScript>("Star5", p.transform).positive = true;
        Make<RateButtonScript>("Rate", p.transform);
        Make<CloseButton>("Close", p.transform);
        return p;
    }

    static void Click(params string[] names)
    {
        foreach (string n in names)
            Object.FindObjectsOfType<ButtonClickHandler>().First(b => b.name == n).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void RateMeDialogFadesInSpeaksAndAPositiveStarRatesTheGame()
    {
        var m = Build();
        // Game time is paused here, yet the panel's fade still advances during the next half
        // second.
        Time.timeScale = 0;
        Assert.True(m.ShowDialogue());
        Assert.True(m.rate_me_panel.activeSelf);
        Assert.Equal("rate_en", Engine.Played.Last());
        Engine.Run(0.5f);
        Assert.Equal(0.392156875f, m.rate_me_panel.GetComponent<Image>().color.a);
        // The positive star closes the panel, stops the voice, opens the store page once and
        // records one positive rating.
        Click("Star5");
        Assert.False(m.rate_me_panel.activeSelf);
        Assert.False(m.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("market://details?id=com.detective.game", Assert.Single(Application.OpenedURLs));
        Assert.Equal(1, PlayerPrefs.GetInt("RateMeModule:positive"));
        Time.timeScale = 1;
        // Even after more than a minute, a positive rating keeps the dialogue from opening again.
        Engine.Run(61);
        Assert.False(m.ShowDialogue());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShowDialogueNeedsOnlineAMinuteAndCountsUnderLimitsKeptAcrossRunsUnlessForced()
    {
        var m = Build();
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(m.ShowDialogue());
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        // Each round rates with a low star. Within 59 s a new dialogue is refused, and just after
        // 60 s it is allowed.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(m.ShowDialogue());
            Click("Star1", "Rate");
            Engine.Run(59);
            Assert.False(m.ShowDialogue());
            Engine.Run(1.1f);
        }
        // After two negative ratings the dialogue is refused, and no page has been opened.
        Assert.Equal(2, PlayerPrefs.GetInt("RateMeModule:negative"));
        Assert.False(m.ShowDialogue());
        Assert.Empty(Application.OpenedURLs);

        // The counts live in PlayerPrefs and survive Engine.Reset, so the negative key is deleted
        // to test the close limit alone.
        PlayerPrefs.DeleteKey("RateMeModule:negative");
        PlayerPrefs.Save();
        Engine.Reset(DataPath);
        m = Build();
        for (int i = 0; i < 3; i++)
        {
            Assert.True(m.ShowDialogue());
            Click("Close");
            Assert.False(m.rate_me_panel.activeSelf);
            Engine.Run(60.1f);
        }
        // After three closes, a fresh run still refuses the dialogue; passing true for both
        // arguments forces it open anyway.
        Engine.Reset(DataPath);
        m = Build();
        Assert.False(m.ShowDialogue());
        Assert.True(m.ShowDialogue(true, true));
        Assert.True(m.rate_me_panel.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("RateMeModule:closed"));
    }

    /// <summary>
    /// A minimal external link that the test places above the rate dialogue.
    /// </summary>
    class Link : IExternalLink
    {
        public bool IsStatic => false;
        public void Show(bool param) { }
    }

    [Fact]
    public void VoiceFollowsLanguageMutesWithSoundsOffAndPausesUnderAnotherLink()
    {
        // Ukrainian selects the ru clip. With sounds off, the source is muted but still plays.
        Languages.SetLanguage(Languages.Language.Ukrainian);
        Progress.game.isSound = false;
        var m = Build();
        var src = m.GetComponent<AudioSource>();
        m.ShowDialogue();
        Assert.Equal("rate_ru", Engine.Played.Last());
        Assert.True(src.mute);
        Engine.Run(0.2f);
        var top = new Link();
        // While another link is on top, the panel is scaled to zero and the voice pauses. Removing
        // the link restores both, and with 0.2 s of the one-second clip already played, it ends
        // within the next 0.9 s.
        ExternalLinksManager.Instance.AddLink(top);
        Assert.Equal(Vector3.zero, m.rate_me_panel.transform.localScale);
        Assert.False(src.isPlaying);
        Engine.Run(2);
        ExternalLinksManager.Instance.DeleteLink(top);
        Assert.Equal(Vector3.one, m.rate_me_panel.transform.localScale);
        Assert.True(src.isPlaying);
        Engine.Run(0.9f);
        Assert.False(src.isPlaying);
    }

    [Fact]
    public void SceneModeGoesThroughRateMeSceneAndBackToTheSavedScene()
    {
        var loader = Make<SceneLoader>();
        var m = Build(true);
        // Scene mode has no panel of its own, so one is built whenever RateMeScene loads.
        SceneManager.sceneLoaded += (s, mode) =>
        {
            if (s.name == "RateMeScene")
                Panel(null).gameObject.SetActive(true);
        };
        // Office is saved as the target, ShowDialogue redirects the target to RateMeScene, and
        // closing there returns to Office and records one close.
        loader.SetTargetScene(Scenes.Office);
        Assert.True(m.ShowDialogue());
        Assert.Equal(Scenes.RateMeScene, loader.GetTargetScene());
        loader.SwitchToScene(loader.GetTargetScene());
        Engine.Step();
        Assert.Equal("rate_en", Engine.Played.Last());
        Click("Close");
        Engine.Step();
        Assert.Equal("Office", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("RateMeModule:closed"));
        Assert.False(m.GetComponent<AudioSource>().isPlaying);
        Assert.Empty(Engine.Errors);

        // With RateMeScene already the target, even a forced call fails and logs exactly one
        // error.
        loader.SetTargetScene(Scenes.RateMeScene);
        Assert.False(m.ShowDialogue(true, true));
        Assert.Single(Engine.Errors);
    }
}
