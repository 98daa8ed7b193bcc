/*
 * Base for a sound or music item driven by SFXManager. Init must run first: it stores the owner
 * and type, fetches the AudioSource on the same GameObject and subscribes to the matching static
 * volume event. The item's volume is the manager's volume for its type times a per-item
 * percentage, reapplied whenever that volume changes. Activate only stores the clip here and
 * subclasses start playback. Dectivate stops coroutines and destroys the object, with the float
 * overload fading out first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class SFXManagerItemBase : MonoBehaviour {

    [Header("Item Base Info")]
    [SerializeField]
    protected AudioClip Clip;

    protected AudioSource MAudioSource;

    protected bool _paused = false;

    protected SFXManager Owner;
    protected PlayAudioType Audiotype;
    private int _volumeInPercentage;
    public event PlayHandler AudioPlayStarted;
    public event PlayHandler AudioPlayEnded;


    /// <summary>
    /// The percentage starts at 100, so a new item plays at the full manager volume. A type other
    /// than Sound or Music gets no volume subscription.
    /// </summary>
    public virtual void Init(SFXManager owner, PlayAudioType type)
    {
        Owner = owner;
        Audiotype = type;

        MAudioSource = GetComponent<AudioSource>();
        switch (type)
        {
            case PlayAudioType.Sound:
                SFXManager.SoundVolumeChanged += SfxManagerOnSoundVolumeChanged;
                break;
            case PlayAudioType.Music:
                SFXManager.MusicVolumeChanged += SfxManagerOnMusicVolumeChanged;
                break;
            default:
                Debug.LogWarning("Not set logic for type:" + type, this);
                break;
        }
        SetVolumePercentage(100);
    }

    #region MANAGER DELEGATES
    /// <summary>
    /// With music volume 0.8 and a 50 percent item, the source volume becomes 0.4.
    /// </summary>
    public virtual void SfxManagerOnMusicVolumeChanged(SFXManager sfxManager)
    {
        MAudioSource.volume = sfxManager.GetMusicVolume()*(_volumeInPercentage/100f);
    }

    public virtual void SfxManagerOnSoundVolumeChanged(SFXManager sfxManager)
    {
        MAudioSource.volume = sfxManager.GetSoundVolume()*(_volumeInPercentage/100f);
    }
    #endregion

    #region CONTROL FUNCTIONS
    public virtual void Activate(AudioClip loppedAudioClip, float startDelay, float loopsDelay)
    {
        Clip = loppedAudioClip;
    }
    public virtual void Activate(AudioClip audioClip, float startDelay)
    {
        Clip = audioClip;
    }

    public virtual void ActivateWithCondition(AudioClip clip,
        float startDelay,
        float loopsDelay,
        SFXManager.PlayCondition playCondition)
    {
        Clip = clip;
    }

    public virtual void Dectivate()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }

    public virtual void Dectivate(float fadeSpeed)
    {
        StopAllCoroutines();
        StartCoroutine(DeactivateFade(fadeSpeed));
    }

    /// <summary>
    /// Volume falls by speed per second of scaled time, so from 1 at speed 0.2 the item is
    /// destroyed after about 5 seconds. A speed of zero or below never brings the volume to 0.
    /// </summary>
    private IEnumerator DeactivateFade(float speed = 0.2f)
    {
        while (MAudioSource.volume > 0)
        {
            MAudioSource.volume -= Time.deltaTime*speed;
            yield return null;
        }
        Destroy(gameObject);
    }




    public virtual void Pause()
    {
        _paused = true;
    }

    public virtual void Unpause()
    {
        _paused = false;
    }
    #endregion

    #region EVENTS

    protected void CallAudioPlayStarted()
    {
        if (AudioPlayStarted != null)
            AudioPlayStarted();
    }

    protected void CallAudioPlayEnded()
    {
        if (AudioPlayEnded != null)
            AudioPlayEnded();
    }

    #endregion

    public delegate void PlayHandler();

    public void SetClipTo(AudioClip clip)
    {
        Clip = clip;
    }

    /// <summary>
    /// Sets the raw volume without the per-item percentage. The next volume-changed event from
    /// SFXManager replaces it.
    /// </summary>
    public void SetVolume(float volume)
    {
        if (MAudioSource != null)
        {
            MAudioSource.volume = volume;
        }
        else
        {
            Debug.LogWarning("No find audio source. Volume NOT CHANGED");
        }
    }

    /// <summary>
    /// Stores the percentage first, so later volume events use it even when no AudioSource is
    /// present. Owner must already be set, as Init does, before this is called with a source
    /// attached.
    /// </summary>
    public void SetVolumePercentage(int volumeInPercentage)
    {
        _volumeInPercentage = volumeInPercentage;
        if (MAudioSource != null)
        {
            var newVolume = 1f;
            switch (Audiotype)
            {
                case PlayAudioType.Sound:
                    newVolume = Owner.GetSoundVolume();
                    break;
                case PlayAudioType.Music:
                    newVolume = Owner.GetMusicVolume();
                    break;
                default:
                    Debug.LogWarning("Not set logic for type:" + Audiotype, this);
                    break;
            }
            MAudioSource.volume = newVolume * (volumeInPercentage / 100f);
        }
        else
        {
            Debug.LogWarning("No find audio source. Volume NOT CHANGED");
        }
    }

    /// <summary>
    /// Removes both handlers regardless of type, since removing one that was never added leaves the
    /// static event unchanged.
    /// </summary>
    private void OnDestroy()
    {
        SFXManager.MusicVolumeChanged -= SfxManagerOnMusicVolumeChanged;
        SFXManager.SoundVolumeChanged -= SfxManagerOnSoundVolumeChanged;
    }
}
