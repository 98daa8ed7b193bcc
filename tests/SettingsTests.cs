/*
 * Tests the settings panel built in code. Settings assembles a panel with a window, a music
 * settings component and a sliding language list holding a scroll view with one toggle per
 * language, then activates the panel so its startup runs with every part wired. Each call to
 * OpenSettingsPannel flips the panel between open and shut, and the tests advance time with
 * Engine.Run or Engine.Step before they check scale, active state, the sound flags in
 * Progress.game and the mute state of SFXManager's two audio sources. The fields keep the parts
 * Settings builds so the tests can reach them afterwards.
 */
using System.Linq;
using FenveFen;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Lang = Languages.Language;

public class SettingsTests : GameTest
{
    SettingsMusic music;
    SlidingPanel langs;
    ScrollRect scroll;
    Toggle[] toggles;

    SettingsPanel Settings()
    {
        // The panel starts inactive so that panel_objects and all children are in place before it
        // is activated at the end of this method.
        var panel = MakeInactive<SettingsPanel>();
        var window = Make<Transform>("Window", panel.transform);
        panel.panel_objects = new[] { window.gameObject };
        music = Scene<SettingsMusic>(null, window);
        music.gameObject.SetActive(true);
        langs = Make<RectTransform>("Languages", window).gameObject.AddComponent<SlidingPanel>();
        // With slide direction (0, 1) the tests expect the shown list to sit at local position (0,
        // 100, 0).
        langs.slide_direction = new Vector2(0, 1);
        scroll = Make<ScrollRect>("Scroll", langs.transform);
        scroll.content = Make<RectTransform>("Content", scroll.transform);
        // Toggle order is French, English, Russian, and the tests index into it, so toggles[2] is
        // the Russian one.
        toggles = new[] { Lang.French, Lang.English, Lang.Russian }.Select(l =>
        {
            var t = Make<Toggle>(l.ToString(), scroll.content);
            t.gameObject.AddComponent<LangToggle>().lang = l;
            return t;
        }).ToArray();
        panel.gameObject.SetActive(true);
        return panel;
    }

    [Fact]
    public void SettingsTurnSoundOffAndChooseALanguageFromTheSlidingList()
    {
        var panel = Settings();
        bool? shown = null;
        // The handler is attached to a static event and removed in finally, so it does not leak
        // into other tests even when an assertion fails.
        SettingsPanel.Callback told = s => shown = s;
        SettingsPanel.OnSettingsShown += told;
        try
        {
            // The music settings stay hidden until the panel opens.
            Assert.False(music.gameObject.activeInHierarchy);
            panel.OpenSettingsPannel();
            // The 0.4 s run lets the opening animation finish, with the scale reaching one.
            Engine.Run(0.4f);
            Assert.True(shown);
            Assert.Equal(Vector3.one, panel.transform.localScale);
            Assert.False(music.musicTogle.gameObject.activeSelf);

            // Turning soundTogle on means sound off: both Progress flags become false and both
            // audio sources are muted.
            music.soundTogle.isOn = true;
            Assert.False(Progress.game.isSound || Progress.game.isMusic);
            Assert.True(SFXManager.MusicAudioSource.mute && SFXManager.SoundsAudioSource.mute);

            langs.ShowMenu();
            Engine.Run(0.6f);
            Assert.Equal(new Vector3(0, 100, 0), langs.transform.localPosition);
            // Here the list centres at 0.5 on both axes; compare the last test, where the current
            // language has no toggle and the vertical position stays at 0.
            Assert.Equal(0.5f, scroll.verticalNormalizedPosition);
            Assert.Equal(0.5f, scroll.horizontalNormalizedPosition);
            toggles[2].isOn = true;
            Assert.Equal(Lang.Russian, Languages.GetLanguage());
            // Only the chosen toggle remains on.
            Assert.Equal(new[] { false, false, true }, toggles.Select(t => t.isOn));

            panel.OpenSettingsPannel();
            // Closing reports false at once, before the shrink animation has run.
            Assert.False(shown);
            Engine.Run(0.4f);
            Assert.Equal(Vector3.zero, panel.transform.localScale);
            Assert.False(music.gameObject.activeInHierarchy);
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            SettingsPanel.OnSettingsShown -= told;
        }
    }

    [Fact]
    public void SoundChoiceSurvivesARestartAndTurnsBackOn()
    {
        Settings().OpenSettingsPannel();
        music.soundTogle.isOn = true;
        // Engine.Reset restarts from the data saved under DataPath, so the sound choice has to
        // come back from saved progress.
        Engine.Reset(DataPath);
        Assert.False(Progress.game.isSound || Progress.game.isMusic);
        // A music loop started after the restart begins muted because the saved choice has music
        // off.
        var song = SFXManager.Instance.PlayLoopAudio(PlayAudioType.Music, AudioConfig.instance.GetMusic("song_4")).GetComponent<AudioSource>();
        Assert.True(song.mute);
        Settings().OpenSettingsPannel();
        // The toggle reads its state back from the restored progress.
        Assert.True(music.soundTogle.isOn);
        music.soundTogle.isOn = false;
        Assert.True(Progress.game.isSound && Progress.game.isMusic);
        Assert.False(song.mute || SFXManager.MusicAudioSource.mute);
    }

    [Fact]
    public void SettingsPanelOpensWhilePausedKeepsItsObjectsUntilShrunkAndStartsHidden()
    {
        var panel = Settings();
        // With timeScale at zero the panel still reaches full scale, so its animation does not
        // depend on scaled time.
        Time.timeScale = 0;
        panel.OpenSettingsPannel();
        Engine.Run(0.4f);
        Assert.Equal(Vector3.one, panel.transform.localScale);
        panel.OpenSettingsPannel();
        // Partway through closing, the panel objects stay active; they switch off only once the
        // shrink completes by 0.4 s.
        Engine.Run(0.1f);
        Assert.True(music.gameObject.activeInHierarchy);
        Engine.Run(0.3f);
        Assert.False(music.gameObject.activeInHierarchy);
        // Reopening, then disabling and re-enabling the panel, returns it to hidden: scale zero
        // and objects off.
        panel.OpenSettingsPannel();
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        Assert.False(music.gameObject.activeInHierarchy);
    }

    [Fact]
    public void LanguageListSlidesBackAndStaysPutWithoutTheCurrentLanguage()
    {
        // Portuguese has no toggle in the list that Settings builds.
        Languages.SetLanguage(Lang.Portuguese);
        Settings().OpenSettingsPannel();
        Engine.Step();
        langs.ShowMenu();
        Engine.Run(0.6f);
        Assert.Equal(new Vector3(0, 100, 0), langs.transform.localPosition);
        Assert.Equal(0f, scroll.verticalNormalizedPosition);
        // A second ShowMenu slides the list back to zero.
        langs.ShowMenu();
        Engine.Run(0.6f);
        Assert.Equal(Vector3.zero, langs.transform.localPosition);
        Assert.Empty(Engine.Errors);
    }
}
