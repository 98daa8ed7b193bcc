/*
 * Switches a map marker to its On look and then bobs it up and down forever. Blick moves t from 0
 * to 1 over 0.6 seconds and back, placing the marker 0.5 times the clamped t above the height it
 * had when Set was called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemMap : MonoBehaviour {
    public GameObject On;
    public GameObject Off;
    public GameObject Shadows;
    public AnimationCurve curve;
    float startPoint;
    float interval = 0.6f;
    float vusota = 0.5f;
    bool up = true;
    
	public void Set()
    {
        On.SetActive(true);
        Off.SetActive(false);
        Shadows.SetActive(true);
        // The bob is measured from this height, and z is forced to 1 every frame.
        startPoint = transform.position.y;
        StartCoroutine(Blick());
    }
    IEnumerator Blick()
    {
        float t = 0f;
        while (true)
        {
            if (up)
            {
                // t can overshoot 1 or drop below 0 before the direction flips, and Clamp01 keeps
                // the offset within 0 to 0.5.
                t += Time.deltaTime / interval;
                transform.transform.position = new Vector3(transform.transform.position.x, startPoint + (vusota * Mathf.Clamp01(t)), 1f);
                if (t >= 1f)
                {
                    up = false;
                }
            }
            else
            {
                t -= Time.deltaTime / interval;

                transform.transform.position = new Vector3(transform.transform.position.x, startPoint + (vusota * Mathf.Clamp01(t)), 1f);
                if (t <= 0f)
                {
                    up = true;
                }
            }
            yield return null;
        }
    }
}
