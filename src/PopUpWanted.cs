using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wanted poster shown when mini-game 1 is won: shows the poster of the thief, then raises
/// WantedTop.OnEndPlay once it has played.
/// </summary>
public class PopUpWanted : MonoBehaviour
{
    public static Action<Thief> OnPlayAnimWin = delegate { };
    public GameObject popUp;
    /// <summary>
    /// One poster per thief, each named after its Thief value.
    /// </summary>
    public List<GameObject> posters = new List<GameObject>();
    public float timePlay = 2f;

    void OnEnable()
    {
        OnPlayAnimWin += PlayAnimWin;
    }

    void OnDisable()
    {
        OnPlayAnimWin -= PlayAnimWin;
    }

    void PlayAnimWin(Thief thief)
    {
        popUp.SetActive(true);
        posters.Find(i => i.name == thief.ToString()).SetActive(true);
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        yield return new WaitForSeconds(timePlay);
        WantedTop.OnEndPlay();
    }
}
