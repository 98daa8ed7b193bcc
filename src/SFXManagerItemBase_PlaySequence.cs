/*
 * Plays a clip array in sequence through SFXManager.Instance, waiting with WaitForRealSeconds,
 * then runs the finish callback, signals playback ended and calls Dectivate.
 */
using System.Collections;
using UnityEngine;

public class SFXManagerItemBase_PlaySequence : SFXManagerItemBase
{
    private PlayAudioType _playAudioType;

    public void Activate(PlayAudioType soundType, AudioClip[] clips, float delay, System.Action finishAction = null, float startDelay = 0)
    {
        // Stored before the coroutine starts, because each clip is played with this type.
        _playAudioType = soundType;
        StartCoroutine(ActivateCoroutine(clips, delay, finishAction, startDelay));
    }

    IEnumerator ActivateCoroutine(AudioClip[] clips, float changeDelay = 0, System.Action clipsPlayFinish = null, float startDelay = 0)
    {
        yield return new WaitForRealSeconds(startDelay);
        CallAudioPlayStarted();

        foreach (var clip in clips)
        {
            SFXManager.Instance.PlayOnceAudio(_playAudioType, clip, 0f);
            // Each clip waits its length plus changeDelay, so a 2 s clip with 0.5 delay starts the
            // next at 2.5 s; the delay also follows the last clip.
            yield return new WaitForRealSeconds(clip.length);
            yield return new WaitForRealSeconds(changeDelay);
        }

        // The caller's callback runs before the ended notification and Dectivate.
        if (clipsPlayFinish != null)
            clipsPlayFinish();

        CallAudioPlayEnded();

        Dectivate();
    }
}
