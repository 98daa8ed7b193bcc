using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen cover. ShowPreloader fades it in and then raises OnPreloaderShow; HidePreloader fades
/// it out, raises OnPreloaderHide and turns the object off.
/// </summary>
public class Preloader : MonoBehaviour
{
    public static event Action OnPreloaderShow = delegate { };
    public static event Action OnPreloaderHide = delegate { };

    public Image cover;
    public float duration = 0.3f;

    public void ShowPreloader()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(Fade(1, () => OnPreloaderShow()));
    }

    public void HidePreloader()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(0, () =>
        {
            OnPreloaderHide();
            gameObject.SetActive(false);
        }));
    }

    /// <summary>
    /// Unscaled time, so a paused game does not hold the cover.
    /// </summary>
    IEnumerator Fade(float alpha, Action done)
    {
        Color c = cover.color;
        float from = c.a;
        float t = 0;
        while (t < 1)
        {
            yield return null;
            t += Time.unscaledDeltaTime / duration;
            c.a = Mathf.Lerp(from, alpha, t);
            cover.color = c;
        }
        done();
    }
}
