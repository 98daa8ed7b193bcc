/*
 * Plays one clip once after a start delay, raises the start and end events around it, and destroys
 * its GameObject 0.1 seconds after the clip ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class SFXManagerItemBase_PlayOnce : SFXManagerItemBase
{

    public override void Activate(AudioClip audioClip, float startDelay)
    {
        base.Activate(audioClip, startDelay);
        
        StartCoroutine(ActivateCoroutine(audioClip, startDelay));
    }

    IEnumerator ActivateCoroutine(AudioClip audioClip, float startDelay)
    {
        yield return new WaitForRealSeconds(startDelay);
        // The clip argument is used directly here, not the stored Clip field.
        MAudioSource.clip = audioClip;
        MAudioSource.Play();
        CallAudioPlayStarted();
        yield return new WaitForRealSeconds(MAudioSource.clip.length);
        CallAudioPlayEnded();
        Destroy(gameObject, 0.1f);
    }
}
