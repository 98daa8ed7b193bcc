/*
 * Blinks a hint object and fires a shared static callback at most once per enable when bum is
 * called. OnEnable resets the flag and starts the loop that toggles OnBlick every 0.4 seconds.
 */
using System;
using System.Collections;
using UnityEngine;

public class HintMiniGame5 : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty lambda, so invoking it with no subscribers does not throw.
    /// </summary>
    public static Action OnClickHint = () => { };

    private bool isEnable = true;

    public GameObject OnBlick;
    public void OnEnable()
    {
        isEnable = true;
        StartCoroutine(Blick());
    }
    public void OnDisable()
    {

    }
    private static Action mv;
    private IEnumerator Blick()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.4f);
            if (OnBlick.activeInHierarchy)
            {
                OnBlick.SetActive(false);
            }
            else
            {
                OnBlick.SetActive(true);
            }
        }
    }
    public void bum()
    {
        // Because isEnable is only reset in OnEnable, calls after the first do nothing until the
        // object is enabled again.
        if (isEnable == true)
        {

            isEnable = false;
            OnClickHint();
        }

    }
}
