/*
 * Plays a clip repeatedly while the GameObject stays active in the hierarchy. It runs either on a
 * fixed cycle or only while a caller-supplied condition holds, raising the start and end events
 * around each play.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[System.Serializable]
public class SFXManagerItemBase_PlayLoop : SFXManagerItemBase
{

    [SerializeField]
    [Header("Loop Sound Item Info")]
    protected float LoopSecDelay;

    public override void Activate(AudioClip loppedAudioClip, float startDelay, float loopsDelay)
    {
        base.Activate(loppedAudioClip, startDelay, loopsDelay);

        
        StartCoroutine(LoopPlayCoroutine(startDelay, loopsDelay));
    }

    public override void ActivateWithCondition(AudioClip clip, float startDelay, float loopsDelay, SFXManager.PlayCondition playCondition)
    {
        base.ActivateWithCondition(clip, startDelay, loopsDelay, playCondition);

        StartCoroutine(LoopPlayCoroutineWithCondition(startDelay, loopsDelay, playCondition));
    }

    /// <summary>
    /// The first delay uses WaitForSeconds, which follows Time.timeScale, while the later waits use
    /// WaitForRealSeconds. Each cycle lasts the clip length plus loopsDelay, so a 2 second clip
    /// with loopsDelay 1 restarts every 3 seconds.
    /// </summary>
    IEnumerator LoopPlayCoroutine(float startDelay, float loopsDelay)
    {
        yield return new WaitForSeconds(startDelay);
        while (gameObject.activeInHierarchy)
        {
            MAudioSource.clip = Clip;
            MAudioSource.Play();
            CallAudioPlayStarted();
            yield return new WaitForRealSeconds(MAudioSource.clip.length);
            yield return new WaitForRealSeconds(loopsDelay);
            CallAudioPlayEnded();
        }   
    }

    /// <summary>
    /// The condition is polled each frame. Once it is true, it must still hold after loopsDelay
    /// before the clip plays, so the delay comes before every play rather than after it.
    /// </summary>
    IEnumerator LoopPlayCoroutineWithCondition(float startDelay, float loopsDelay, SFXManager.PlayCondition playCondition)
    {
        yield return new WaitForRealSeconds(startDelay);
        while (gameObject.activeInHierarchy)
        {
            if (playCondition())
            {
                yield return new WaitForRealSeconds(loopsDelay);

                if (playCondition())
                {
                    MAudioSource.clip = Clip;
                    MAudioSource.Play();
                    CallAudioPlayStarted();
                    yield return new WaitForRealSeconds(MAudioSource.clip.length);
                    CallAudioPlayEnded();
                }
            }
            else
            {
                yield return null;
            }
        }   
    }

    public override void Dectivate()
    {
        base.Dectivate();
    }

    /// <summary>
    /// fadeSpeed is not used: this stops and destroys at once, like the parameterless overload.
    /// </summary>
    public override void Dectivate(float fadeSpeed)
    {
        base.Dectivate();
    }
}
