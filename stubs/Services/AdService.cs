// Stand-in for the ad network SDK that FenveFen.GoogleAdsProvider talks to. No network: a load is
// answered on the next frame with a test ad; a test ad shown opens on the next frame and closes,
// watched to its end, on the frame after. A banner shown or hidden is printed.
using System;
using System.Collections;
using UnityEngine;

public static class AdService
{
    /// <summary>
    /// Host call: while true every load is answered as failed (no fill), for the retry path.
    /// </summary>
    public static bool FailLoads;

    static AdServiceFrames frames;

    public static void Load(string id, Action<bool> loaded)
    {
        Later(1, () =>
        {
            bool ok = !FailLoads;
            Debug.Log("AdService: " + id + (ok ? " loaded" : " failed to load"));
            loaded(ok);
        });
    }

    /// <summary>
    /// opened when the ad is on screen; closed(watched to the end) when it is gone.
    /// </summary>
    public static void Show(string id, Action opened, Action<bool> closed)
    {
        Later(1, () =>
        {
            Debug.Log("AdService: " + id + " shown");
            opened();
        });
        Later(2, () =>
        {
            Debug.Log("AdService: " + id + " closed");
            closed(true);
        });
    }

    public static void ShowBanner(string id, string place)
    {
        Debug.Log("AdService: banner " + id + " shown at " + place);
    }

    public static void HideBanner(string id)
    {
        Debug.Log("AdService: banner " + id + " hidden");
    }

    static void Later(int frameCount, Action action)
    {
        // Made again after the engine was reset.
        if (!frames)
        {
            GameObject go = new GameObject("AdService");
            UnityEngine.Object.DontDestroyOnLoad(go);
            frames = go.AddComponent<AdServiceFrames>();
        }
        frames.StartCoroutine(Wait(frameCount, action));
    }

    static IEnumerator Wait(int frameCount, Action action)
    {
        for (int i = 0; i < frameCount; i++)
        {
            yield return null;
        }
        action();
    }
}

/// <summary>
/// Runs AdService's answers in the frame loop.
/// </summary>
public class AdServiceFrames : MonoBehaviour
{
}
