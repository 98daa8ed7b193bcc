using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The banana of mini-game 5: once thrown it flies in an arc onto its target and stays there.
/// </summary>
public class Ballistic : MonoBehaviour
{
    /// <summary>
    /// Heard only while the banana is active, so the thrower turns it on first.
    /// </summary>
    public static Action<Transform, Transform> OnStartBanana = delegate { };
    public float height = 1.5f;
    public float time = 0.8f;

    void OnEnable()
    {
        OnStartBanana += StartBanana;
    }

    void OnDisable()
    {
        OnStartBanana -= StartBanana;
    }

    void StartBanana(Transform from, Transform to)
    {
        StartCoroutine(Fly(from.position, to));
    }

    IEnumerator Fly(Vector3 from, Transform to)
    {
        float t = 0;
        while (t < 1)
        {
            t = Mathf.Clamp01(t + Time.deltaTime / time);
            // Follows the target while flying; the arc is highest halfway.
            Vector3 pos = Vector3.Lerp(from, to.position, t);
            pos.y += height * 4 * t * (1 - t);
            transform.position = pos;
            yield return null;
        }
    }
}
