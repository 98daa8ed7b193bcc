/*
 * Counts down from time seconds, hiding entries of items as time runs out and looping a warning
 * sound at 60 percent under 10 seconds. A second coroutine adds up total elapsed time. StopTimer
 * halts both and reports the total and the stars flag, while a natural finish reports time and
 * clears the flag. Init must run before StartTimer so the warning clip is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Timer : MonoBehaviour
{

    public List<GameObject> items = new List<GameObject>();
    public float time = 30f;

    public float totalTime;
    public float currentTime;
    bool starsWin = true;

    private int inx;

    private bool soundOn;
    private AudioClip soundEndTimer;
    SFXManagerItemBase_PlayLoop tmpSound;

    /// <summary>
    /// The delegates start as no-ops so they can be invoked without null checks.
    /// </summary>
    public System.Action<float> OnTimerStop = (a) => { };
    public System.Action<bool> OnStarsWin = (a) => { };

    public System.Action<float> OnTimerFinish = (a) => { };

    public void Init(float time)
    {
        this.time = time;
        soundEndTimer = AudioConfig.instance.GetGameSound("P_41");
    }

    public void StartTimer()
    {
        StartCoroutine(GoTimer());
        StartCoroutine(GoTimeLevel());
    }

    public void StopTimer()
    {
        if (tmpSound != null)
        {
            tmpSound.Dectivate();
        }

        // This ends both coroutines, so totalTime freezes at the value reported next.
        StopAllCoroutines();
        OnTimerStop(totalTime);
        OnStarsWin(starsWin);
    }

    IEnumerator GoTimer()
    {
        currentTime = time;

        while (currentTime >= 0)
        {
            currentTime -= Time.deltaTime;

            // With time 30 and 6 items, the factor is 0.2, so at 17.5 s left the index is (int)3.5
            // = 3. Index 0 is only hidden after the loop.
            int itemIndex = (int)(currentTime % time * (items.Count / time));
            if (itemIndex != 0)
            {
                items[itemIndex].SetActive(false);
            }
            if (currentTime < 10 && !soundOn)
            {
                soundOn = true;
                tmpSound = SFXManager.Instance.PlayLoopAudio(PlayAudioType.Sound, soundEndTimer);
                tmpSound.SetVolumePercentage(60);
            }
            yield return null;
        }
        if (tmpSound != null)
        {
            tmpSound.Dectivate();
        }
        items[0].SetActive(false);
        OnTimerFinish(time);
        // Cleared after the finish callback, so a later StopTimer reports false.
        starsWin = false;

    }

    IEnumerator GoTimeLevel()
    {
        while (true)
        {
            totalTime += Time.deltaTime;
            yield return null;
        }
    }
}
