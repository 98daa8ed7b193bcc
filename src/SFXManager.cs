/*
 * Acts as a lazily created singleton that owns two shared AudioSources, one for music and one for
 * sound effects, and keeps them alive across scene loads. On first access it builds the sources,
 * then loads the enabled flags and volumes from a JSON file in the persistent data path. It writes
 * them back when the application quits. Play methods either send clips through the shared sound
 * source or spawn a new GameObject with its own AudioSource and an item component, muted from the
 * Progress.game flags. Looped and sequence items are kept in a list so StopLoopAudio can find
 * them, and state changes raise static events that carry the manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class SFXManager : MonoBehaviour
{

    /// <summary>
    /// Shape of Sfx.sav; JsonUtility only writes serializable classes with public fields, so these
    /// four fields are exactly what is stored.
    /// </summary>
    [System.Serializable]
    public class SFXSavedData
    {
        public bool MusicEnabled;
        public bool SoundEnabled;
        public float MusicVolume;
        public float SoundVolume;

        public SFXSavedData(bool musicEnabled, bool soundEnabled, float musicVolume, float soundVolume)
        {

            MusicEnabled = musicEnabled;
            SoundEnabled = soundEnabled;
            MusicVolume = musicVolume;
            SoundVolume = soundVolume;
        }
    }

    private static SFXManager _instance;

    /// <summary>
    /// MusicAudioSource - Источник аудио файла
    /// </summary>
    public static AudioSource MusicAudioSource;
    /// <summary>
    /// Null until Instance is first read, so GetSoundVolume, SetSoundVolume and the toggles require
    /// Instance to have been accessed before they run.
    /// </summary>
    public static AudioSource SoundsAudioSource;

    /// <summary>
    /// Loaded and saved with the volumes and flipped by ChangeSoundState; TurnOffSounds leaves it
    /// unchanged.
    /// </summary>
    public bool SoundEnabled;
    public bool MusicEnabled;

    public static event SfxEventHendler MusicStateChanged;
    public static event SfxEventHendler SoundStateChanged;
    public static event SfxEventHendler MusicVolumeChanged;
    public static event SfxEventHendler SoundVolumeChanged;
    public static event SfxEventHendler LoadData;

    /// <summary>
    /// All Looped sounds to correct working
    /// </summary>
    private List<SFXManagerItemBase> _allLoopedSoundsObjects = new List<SFXManagerItemBase>();

    /// <summary>
    /// SFXManager Экземпляр
    /// </summary>
    public static SFXManager Instance
    {
        get
        {
            // Unity's == also treats a destroyed manager as null, so a destroyed instance is
            // rebuilt here.
            if (_instance == null)
            {
                _instance = new GameObject("SFXManager").AddComponent<SFXManager>();

                // The sources are parented to this object below, so they survive scene loads along
                // with it.
                DontDestroyOnLoad(_instance);

                MusicAudioSource = new GameObject("MusicSource").AddComponent<AudioSource>();
                MusicAudioSource.playOnAwake = false;
                MusicAudioSource.transform.SetParent(_instance.transform);

                SoundsAudioSource = new GameObject("SoundSource").AddComponent<AudioSource>();
                SoundsAudioSource.playOnAwake = false;
                SoundsAudioSource.transform.SetParent(_instance.transform);

                // The sources must exist before this call, because SetMusicVolume and
                // SetSoundVolume write to them. Reading Instance here takes the else branch, so
                // Init also runs once during creation.
                Instance.LoadSFXManagerData();

            }

            else
            {
                // Every later read of Instance scans the scene through Init.
                _instance.Init();
            }

            return _instance;
        }
    }

    private void Awake()
    {

    }

    /// <summary>
    /// Инициализация SFXManager
    /// </summary>
    public void Init()
    {
        // Destroys at once the GameObject of any other SFXManager, including one placed in a
        // scene, so only the static instance remains.
        SFXManager[] instances = FindObjectsOfType<SFXManager>();
        foreach (SFXManager item in instances)
        {
            if (!item.gameObject.Equals(gameObject))
                DestroyImmediate(item.gameObject);

        }
    }

    public void SaveSFXManagerData()
    {
        string path = Application.persistentDataPath + "/Sfx.sav";

        // Volumes come from the sources, which the setters have already clamped to 0..1.
        SFXManager.SFXSavedData dataToSave = new SFXManager.SFXSavedData(MusicEnabled, SoundEnabled,
            GetMusicVolume(), GetSoundVolume());

        System.IO.File.WriteAllText(path, JsonUtility.ToJson(dataToSave));
    }

    #region DATA
    public void LoadSFXManagerData()
    {
        string path = Application.persistentDataPath + "/Sfx.sav";

        if (System.IO.File.Exists(path))
        {
            SFXManager.SFXSavedData dataToLoad = null;

            // Only ArgumentException from malformed JSON is caught; a read error from File
            // propagates to the caller.
            try
            {
                dataToLoad = JsonUtility.FromJson<SFXManager.SFXSavedData>(System.IO.File.ReadAllText(path));
            }
            catch (System.ArgumentException)
            {
                dataToLoad = null;
            }

            // If parsing failed, both enabled flags keep their default of false and the volumes
            // stay at the AudioSource default.
            if (dataToLoad != null)
            {
                MusicEnabled = dataToLoad.MusicEnabled;
                SoundEnabled = dataToLoad.SoundEnabled;
                SetMusicVolume(dataToLoad.MusicVolume);
                SetSoundVolume(dataToLoad.SoundVolume);
            }
        }

        else
        {
            MusicEnabled = true;
            SoundEnabled = true;

            // Setting 1 also unmutes the sources and raises the volume events.
            SetMusicVolume(1);
            SetSoundVolume(1);
        }

        // Raised on every path, but because the first Instance read triggers the load, only
        // handlers added before that read receive this first call.
        if (LoadData != null)
            LoadData(this);
    }
    #endregion

    public float GetMusicVolume()
    {
        return MusicAudioSource.volume;
    }

    public float GetSoundVolume()
    {
        return SoundsAudioSource.volume;
    }

    #region VOLUME

    /// <summary>
    /// The shared sound source's volume and mute still apply; volume here only scales it.
    /// </summary>
    public void PlayOneShotAudio(AudioClip clip, float volume)
    {
        SoundsAudioSource.PlayOneShot(clip, volume);
    }

    public void PlayOneShotAudio(AudioClip clip, System.Action playFinishAction = null)
    {

        // Passing the source volume as the scale applies it twice. At a sound volume of 0.5, the
        // clip plays at 0.25.
        StartCoroutine(PlayAudiosSequenceCoroutine(new[] { clip }, 0, GetSoundVolume(), playFinishAction));
    }
    #endregion

    #region AUDIO ITEM CONTROLLERS

    /// <summary>
    /// Not added to _allLoopedSoundsObjects, so StopLoopAudio ignores items made here. Mute follows
    /// Progress.game, not SoundEnabled or MusicEnabled.
    /// </summary>
    public SFXManagerItemBase_PlayOnce PlayOnceAudio(PlayAudioType type, AudioClip clip, float startDelay = 0)
    {
        GameObject obj = new GameObject("Sound - " + clip.name);

        var audioSource = obj.AddComponent<AudioSource>();

        audioSource.playOnAwake = false;


        if (type == PlayAudioType.Music)
            audioSource.mute = !Progress.game.isMusic;

        else
            audioSource.mute = !Progress.game.isSound;


        var item = obj.AddComponent<SFXManagerItemBase_PlayOnce>();


        // Init is called before Activate, so the item has the manager and type before the clip
        // starts.
        item.Init(this, type);
        item.Activate(clip, startDelay);

        return item;
    }

    public SFXManagerItemBase_PlayLoop PlayLoopAudio(PlayAudioType type, AudioClip clip, float startDelay = 0, float loopsDelay = 0)
    {
        GameObject obj = new GameObject("Loop Sound - " + clip.name);

        var audioSource = obj.AddComponent<AudioSource>();

        audioSource.playOnAwake = false;


        if (type == PlayAudioType.Music)
            audioSource.mute = !Progress.game.isMusic;

        else
            audioSource.mute = !Progress.game.isSound;


        var item = obj.AddComponent<SFXManagerItemBase_PlayLoop>();


        item.Init(this, type);
        item.Activate(clip, startDelay, loopsDelay);

        // Registered so StopLoopAudio can find it later; nothing in this class removes entries.
        _allLoopedSoundsObjects.Add(item);

        return item;
    }

    public SFXManagerItemBase_PlayLoop PlayLoopAudioWithCondition(PlayAudioType type, AudioClip clip, float startDelay, float loopsDelay, PlayCondition playCondition)
    {
        GameObject obj = new GameObject("Loop Sound with condition - " + clip.name);

        var audioSource = obj.AddComponent<AudioSource>();

        audioSource.playOnAwake = false;


        if (type == PlayAudioType.Music)
            audioSource.mute = !Progress.game.isMusic;

        else
            audioSource.mute = !Progress.game.isSound;


        var item = obj.AddComponent<SFXManagerItemBase_PlayLoop>();


        item.Init(this, type);
        item.ActivateWithCondition(clip, startDelay, loopsDelay, playCondition);

        _allLoopedSoundsObjects.Add(item);

        return item;
    }

    /// <summary>
    /// Mast be called in item OnArDectivate
    /// </summary>
    /// <typeparam name="T">Type base of looped sound item</typeparam>
    public void StopLoopAudio<T>(T item) where T : SFXManagerItemBase
    {
        // Finds the item by Equals. An unregistered item yields null and the call does nothing.
        var obj = _allLoopedSoundsObjects.Find(x => x.Equals(item));

        if (obj != null)
        {
            obj.Dectivate();
        }
    }

    public SFXManagerItemBase_PlaySequence PlayAudioSequence(PlayAudioType audioType, AudioClip[] clips, float startDelay = 0, float changeDelay = 0, System.Action clipsPlayFinish = null)
    {

        // The object is named by clip count, so an empty array gives "Sequence audios - 0".
        GameObject obj = new GameObject("Sequence audios - " + clips.Length);

        var audioSource = obj.AddComponent<AudioSource>();

        audioSource.playOnAwake = false;


        if (audioType == PlayAudioType.Music)
            audioSource.mute = !Progress.game.isMusic;

        else
            audioSource.mute = !Progress.game.isSound;


        var item = obj.AddComponent<SFXManagerItemBase_PlaySequence>();


        item.Init(this, audioType);
        item.Activate(audioType, clips, changeDelay, clipsPlayFinish, startDelay);

        // Sequences are registered like loops so they can be stopped through StopLoopAudio.
        _allLoopedSoundsObjects.Add(item);


        return item;
    }

    /// <summary>
    /// Runs on the manager, so it ends if the manager is destroyed. Each clip waits its length plus
    /// changeDelay, including the last. Two 2 s clips with a 0.5 s delay reach the callback after 5
    /// s. An empty array calls it straight away.
    /// </summary>
    private IEnumerator PlayAudiosSequenceCoroutine(AudioClip[] clips, float changeDelay = 0, float volume = 1, System.Action clipsPlayFinish = null)
    {
        foreach (var item in clips)
        {
            PlayOneShotAudio(item, volume);
            yield return new WaitForSeconds(item.length);
            yield return new WaitForSeconds(changeDelay);

        }
        if (clipsPlayFinish != null)
            clipsPlayFinish();
    }

    #endregion

    #region CHANGE_SOUND_STATE
    /// <summary>
    /// Включить/Выключить звуки
    /// </summary>
    public void TurnOffSounds(bool val = false)
    {

        // True mutes and pauses, false unmutes and resumes. Neither changes SoundEnabled, so the
        // saved setting is untouched.
        if (val)
        {
            SoundsAudioSource.mute = true; ;
            SoundsAudioSource.Pause();
        }

        else
        {
            SoundsAudioSource.mute = false;

            SoundsAudioSource.Play();
        }

        if (SoundStateChanged != null)
            SoundStateChanged(this);
    }

    /// <summary>
    /// Включить/Выключить музыку
    /// </summary>
    public void TurnOffMusic(bool val = false)
    {
        if (val)
        {
            MusicAudioSource.mute = true; ;
            MusicAudioSource.Pause();
        }

        else
        {
            MusicAudioSource.mute = false;

            MusicAudioSource.Play();
        }

        if (MusicStateChanged != null)
            MusicStateChanged(this);
    }

    /// <summary>
    /// Включить/Выключить музыку
    /// </summary>
    public void ChangeMusicState()
    {
        // Flips the saved flag and pauses or resumes, but leaves mute alone; mute is driven by
        // TurnOffMusic and SetMusicVolume.
        MusicEnabled = !MusicEnabled;

        if (MusicEnabled)
            MusicAudioSource.Play();

        else

            MusicAudioSource.Pause();

        if (MusicStateChanged != null)
            MusicStateChanged(this);
    }

    /// <summary>
    /// Вкл/Выкл звуки
    /// </summary>
    public void ChangeSoundState()
    {
        SoundEnabled = !SoundEnabled;

        if (SoundEnabled)
            SoundsAudioSource.Play();

        else

            SoundsAudioSource.Pause();

        if (SoundStateChanged != null)
            SoundStateChanged(this);
    }

    /// <summary>
    /// Установить громкость музыки
    /// </summary>
    public void SetMusicVolume(float newVolume)
    {
        MusicAudioSource.volume = newVolume;
        // Assign, then clamp. 1.4 becomes 1, and -0.2 becomes 0, which mutes below.
        MusicAudioSource.volume = Mathf.Clamp(MusicAudioSource.volume, 0, 1);

        // Any positive volume unmutes, undoing a mute set by TurnOffMusic.
        if (MusicAudioSource.volume <= 0)
            MusicAudioSource.mute = true;
        else
            MusicAudioSource.mute = false;

        if (MusicVolumeChanged != null)
            MusicVolumeChanged(this);
    }

    /// <summary>
    /// Установить громкость звука
    /// </summary>
    public void SetSoundVolume(float newVolume)
    {



        SoundsAudioSource.volume = newVolume;
        SoundsAudioSource.volume = Mathf.Clamp(SoundsAudioSource.volume, 0, 1);

        // Zero mutes; any positive value unmutes, overriding TurnOffSounds.
        if (SoundsAudioSource.volume <= 0)
        {
            SoundsAudioSource.mute = true;
        }
        else
        {
            SoundsAudioSource.mute = false;
        }

        if (SoundVolumeChanged != null)
            SoundVolumeChanged(this);
    }

    #endregion

    /// <summary>
    /// Passed through PlayLoopAudioWithCondition to ActivateWithCondition on the looped item.
    /// </summary>
    public delegate bool PlayCondition();


    /// <summary>
    /// Every static event uses this signature and passes the manager that raised it.
    /// </summary>
    public delegate void SfxEventHendler(SFXManager sfxManager);

    /// <summary>
    /// Settings are written to disk only here, so a crash or a forced kill loses changes made since
    /// the last save.
    /// </summary>
    public void OnApplicationQuit()
    {
        SaveSFXManagerData();
    }
}
