/*
 * Tests SFXManager and the items it plays, using the engine's simulated clock and the
 * Engine.Played log of clip names. PlayOnceAudio, PlayLoopAudio, PlayAudioSequence and
 * PlayOneShotAudio create items. An item's volume follows the manager's music or sound volume
 * times the item's own percentage, and its mute state comes from the Progress.game flags read when
 * it is created. Settings are saved on OnApplicationQuit and restored after Engine.Reset.
 * AudioConfig caches the clips it loads from Resources, with voices taken from a folder chosen by
 * language.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    /// <summary>
    /// Builds a silent mono clip at 1000 samples per second, so the sample count equals
    /// milliseconds: Clip("a", 1) lasts 1 s and Clip("b", 0.5f) lasts 0.5 s.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// Records the item's start and end events in the order they fire; the returned list keeps
    /// growing as the item plays.
    /// </summary>
    static List<string> Track(SFXManagerItemBase item)
    {
        var seen = new List<string>();
        item.AudioPlayStarted += () => seen.Add("start");
        item.AudioPlayEnded += () => seen.Add("end");
        return seen;
    }

    [Fact]
    public void ScreenPlaysMusicAndVoiceAndSettingsComeBackOnNextStart()
    {
        SFXManager sfx = SFXManager.Instance;
        // A fresh manager starts with music and sound enabled and the music volume at one.
        Assert.True(sfx.MusicEnabled && sfx.SoundEnabled);
        Assert.Equal(1f, sfx.GetMusicVolume());
        var music = sfx.PlayLoopAudio(PlayAudioType.Music, AudioConfig.instance.GetMusic("song_4"));
        music.SetVolumePercentage(70);
        SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, AudioConfig.instance.GetSound("p-1"));
        Engine.Run(0.5f);
        Assert.Equal(new[] { "song_4", "p-1" }, Engine.Played);
        sfx.SetMusicVolume(0.4f);
        sfx.SetSoundVolume(0.6f);
        // The item volume is the music volume times the item percentage: 0.4 × 70% = 0.28.
        Assert.Equal(0.28f, music.GetComponent<AudioSource>().volume, 4);
        // Sound is switched off and then saved by the quit message, so after the reset music is
        // still enabled and sound is not.
        sfx.ChangeSoundState();
        Engine.SendToAll("OnApplicationQuit");
        Assert.Empty(Engine.Errors);
        Engine.Reset(DataPath);
        sfx = SFXManager.Instance;
        Assert.Equal(0.4f, sfx.GetMusicVolume());
        Assert.Equal(0.6f, sfx.GetSoundVolume());
        Assert.True(sfx.MusicEnabled);
        Assert.False(sfx.SoundEnabled);
    }

    [Fact]
    public void PlayOnceReportsStartAfterDelayEndAfterLengthThenIsDestroyed()
    {
        var once = SFXManager.Instance.PlayOnceAudio(PlayAudioType.Sound, Clip("beep", 1), 0.5f);
        var seen = Track(once);
        // Start fires between 0.4 and 0.6 s, after the 0.5 s delay. End comes after the 1 s clip,
        // between 1.4 and 1.6 s, and the item is destroyed by 1.8 s.
        Engine.Run(0.4f);
        Assert.Empty(seen);
        Engine.Run(0.2f);
        Assert.Equal(new[] { "start" }, seen);
        Assert.Equal(new[] { "beep" }, Engine.Played);
        Engine.Run(0.8f);
        Assert.Equal(new[] { "start" }, seen);
        Engine.Run(0.2f);
        Assert.Equal(new[] { "start", "end" }, seen);
        Engine.Run(0.2f);
        Assert.True(once == null);
    }

    [Fact]
    public void LoopRepeatsWithItsDelayUntilStopped()
    {
        SFXManager sfx = SFXManager.Instance;
        // There is no first delay and 0.5 s between repeats, so a 1 s clip starts at 0, 1.5 and
        // 3.0 s. By 3.2 s there are three plays, with the third still running, which gives five
        // events.
        var loop = sfx.PlayLoopAudio(PlayAudioType.Music, Clip("loop", 1), 0, 0.5f);
        var seen = Track(loop);
        Engine.Run(3.2f);
        Assert.Equal(3, Engine.Played.Count);
        Assert.Equal(new[] { "start", "end", "start", "end", "start" }, seen);
        // Stopping the loop prevents further plays and destroys the item within the next 3 s.
        sfx.StopLoopAudio(loop);
        Engine.Run(3);
        Assert.Equal(3, Engine.Played.Count);
        Assert.True(loop == null);
    }

    [Fact]
    public void SequenceWaitsItsStartDelayPlaysClipsInTurnThenCallsFinishAndEnds()
    {
        int finished = 0;
        // With a 0.5 s start delay and a 0.25 s gap, clip a plays from 0.5 to 1.5 s and b starts
        // at 1.75 s. The finish counter is still 0 at 2.4 s and 1 at 2.6 s.
        var seq = SFXManager.Instance.PlayAudioSequence(PlayAudioType.Sound, new[] { Clip("a", 1), Clip("b", 0.5f) }, 0.5f, 0.25f, () => finished++);
        var seen = Track(seq);
        Engine.Run(0.4f);
        Assert.Empty(Engine.Played);
        Engine.Run(1.3f);
        Assert.Equal(new[] { "a" }, Engine.Played);
        Engine.Run(0.1f);
        Assert.Equal(new[] { "a", "b" }, Engine.Played);
        Engine.Run(0.6f);
        Assert.Equal(0, finished);
        Engine.Run(0.2f);
        Assert.Equal(1, finished);
        // The whole sequence reports a single start and a single end, and the item is destroyed
        // one step after it finishes.
        Assert.Equal(new[] { "start", "end" }, seen);
        Engine.Step();
        Assert.True(seq == null);

        // A one-shot plays at once and calls back only after its 1 s length: not at 0.9 s, but by
        // 1.1 s.
        SFXManager.Instance.PlayOneShotAudio(Clip("c", 1), () => finished++);
        Assert.Equal("c", Engine.Played.Last());
        Engine.Run(0.9f);
        Assert.Equal(1, finished);
        Engine.Run(0.2f);
        Assert.Equal(2, finished);
    }

    [Fact]
    public void ItemsStartMutedWhenProgressTurnsSoundsOrMusicOff()
    {
        SFXManager sfx = SFXManager.Instance;
        // The flags are read when an item is created. Sound off mutes new sound items but not
        // music. Music off mutes music loops and sequences, even an empty sequence, but not sound
        // items.
        Progress.game.isSound = false;
        Assert.True(sfx.PlayOnceAudio(PlayAudioType.Sound, Clip("s", 1)).GetComponent<AudioSource>().mute);
        Assert.False(sfx.PlayLoopAudio(PlayAudioType.Music, Clip("m", 1)).GetComponent<AudioSource>().mute);
        Progress.game.isSound = true;
        Progress.game.isMusic = false;
        Assert.True(sfx.PlayLoopAudio(PlayAudioType.Music, Clip("m", 1)).GetComponent<AudioSource>().mute);
        Assert.True(sfx.PlayAudioSequence(PlayAudioType.Music, new AudioClip[0]).GetComponent<AudioSource>().mute);
        Assert.False(sfx.PlayOnceAudio(PlayAudioType.Sound, Clip("s", 1)).GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void VolumesClampZeroMutesAndItemsFollowManagerTimesPercentage()
    {
        SFXManager sfx = SFXManager.Instance;
        AudioSource music = sfx.PlayLoopAudio(PlayAudioType.Music, Clip("m", 1)).GetComponent<AudioSource>();
        var sound = sfx.PlayOnceAudio(PlayAudioType.Sound, Clip("s", 1));
        // At 50% and a music volume of 0.8 the item gets 0.4, while the sound item stays at 1.
        music.GetComponent<SFXManagerItemBase>().SetVolumePercentage(50);
        sfx.SetMusicVolume(0.8f);
        Assert.Equal(0.4f, music.volume, 4);
        Assert.Equal(1f, sound.GetComponent<AudioSource>().volume);
        // A value of 1.5 clamps to 1, so the item gets 0.5. A value of −0.2 clamps to 0 and mutes
        // the music source, and 0.3 unmutes it, giving 0.15.
        sfx.SetMusicVolume(1.5f);
        Assert.Equal(1f, sfx.GetMusicVolume());
        Assert.Equal(0.5f, music.volume, 4);
        sfx.SetMusicVolume(-0.2f);
        Assert.Equal(0f, sfx.GetMusicVolume());
        Assert.True(SFXManager.MusicAudioSource.mute);
        sfx.SetMusicVolume(0.3f);
        Assert.False(SFXManager.MusicAudioSource.mute);
        // A sound volume of zero mutes the sound source and zeroes sound items, while the music
        // item keeps its 0.15.
        sfx.SetSoundVolume(0);
        Assert.True(SFXManager.SoundsAudioSource.mute);
        Assert.Equal(0f, sound.GetComponent<AudioSource>().volume);
        Assert.Equal(0.15f, music.volume, 4);
    }

    [Fact]
    public void TurnOffMutesAndChangeStateTogglesTheFlagsEachTellingListeners()
    {
        SFXManager sfx = SFXManager.Instance;
        var told = new List<string>();
        SFXManager.SfxEventHendler onMusic = m => told.Add("music"), onSound = m => told.Add("sound");
        SFXManager.MusicStateChanged += onMusic;
        SFXManager.SoundStateChanged += onSound;
        try
        {
            // Passing true mutes without clearing the Enabled flags; calling without the argument
            // unmutes. Every turn-off or change call raises one event, which produces the expected
            // list.
            sfx.TurnOffSounds(true);
            sfx.TurnOffMusic(true);
            Assert.True(SFXManager.SoundsAudioSource.mute && SFXManager.MusicAudioSource.mute);
            Assert.True(sfx.SoundEnabled && sfx.MusicEnabled);
            sfx.TurnOffSounds();
            sfx.TurnOffMusic();
            Assert.False(SFXManager.SoundsAudioSource.mute || SFXManager.MusicAudioSource.mute);
            sfx.ChangeMusicState();
            Assert.False(sfx.MusicEnabled);
            sfx.ChangeSoundState();
            sfx.ChangeSoundState();
            Assert.True(sfx.SoundEnabled);
            Assert.Equal(new[] { "sound", "music", "sound", "music", "music", "sound", "sound" }, told);
        }
        finally
        {
            SFXManager.MusicStateChanged -= onMusic;
            SFXManager.SoundStateChanged -= onSound;
        }
    }

    [Fact]
    public void BrokenSaveFileKeepsCurrentSettingsAndStillTellsLoadData()
    {
        SFXManager sfx = SFXManager.Instance;
        sfx.SetMusicVolume(0.3f);
        sfx.ChangeMusicState();
        // An unreadable save file leaves the in-memory values as they were, yet LoadData is still
        // raised exactly once.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Sfx.sav"), "{broken");
        int loads = 0;
        SFXManager.SfxEventHendler onLoad = m => loads++;
        SFXManager.LoadData += onLoad;
        sfx.LoadSFXManagerData();
        SFXManager.LoadData -= onLoad;
        Assert.Equal(1, loads);
        Assert.Equal(0.3f, sfx.GetMusicVolume());
        Assert.False(sfx.MusicEnabled);
    }

    [Fact]
    public void AudioConfigLoadsEachClipOnceFromItsFolderAndVoicesAgainAfterClearLan()
    {
        // Clears the private static singleton by reflection, so AudioConfig is built again with
        // empty caches.
        typeof(AudioConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        AudioConfig cfg = AudioConfig.instance;
        AudioClip voice = cfg.GetSound("p-1"), game = cfg.GetGameSound("P_12"), music = cfg.GetMusic("song_4");
        // Voices load from MultiLanguage under the current language, game sounds from NonLanguage,
        // and music from Music.
        Assert.Same(Resources.Load("Sounds/MultiLanguage/English/p-1"), voice);
        Assert.Same(Resources.Load("Sounds/NonLanguage/P_12"), game);
        Assert.Same(Resources.Load("Sounds/Music/song_4"), music);
        Engine.Reset(DataPath);
        // After the reset and the switch to Russian, the cached clips are still returned: changing
        // the language alone does not reload voices.
        Languages.SetLanguage(Languages.Language.Russian);
        Assert.Same(voice, cfg.GetSound("p-1"));
        Assert.Same(game, cfg.GetGameSound(new List<string> { "P_12" }).Single());
        Assert.Same(music, cfg.GetMusic("song_4"));
        // ClearLan drops only the voice cache, so p-1 reloads from the Russian folder while game
        // sounds stay cached.
        cfg.ClearLan();
        Assert.Same(Resources.Load("Sounds/MultiLanguage/Russian/p-1"), cfg.GetSound("p-1"));
        Assert.Same(game, cfg.GetGameSound("P_12"));
        cfg.ClearLan();
    }
}
