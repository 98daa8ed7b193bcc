/*
 * Moves the criminal group right every physics step and hides it past x 15. Once it passes x 8,
 * the police figure moves right until it reaches x -2. Then the canvas is set to display 0 and
 * this object is deactivated.
 */
using UnityEngine;
using DG.Tweening;

public class ContrCriminal : MonoBehaviour
{
    public GameObject allObject;
    public GameObject AllCriminal;
    public GameObject PoliceMan;
    public Canvas canvas;

    bool one;

    public float speed = 2;
    public float speedPolice = 6;

    void Start()
    {
    }

    void Update()
    {
    }

    void FixedUpdate()
    {

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so with speed 2 the group
        // moves 2 units per second.
        AllCriminal.transform.Translate(Vector3.right * speed * Time.deltaTime);
        if(AllCriminal.transform.position.x > 15f)
        {
            AllCriminal.SetActive(false);
        }

        if (AllCriminal.transform.position.x > 8f)
        {
            // The police only move while left of -2, so they stop on the first step that reaches
            // it.
            if(PoliceMan.transform.position.x < -2f)
            {
                PoliceMan.transform.Translate(Vector3.right * speedPolice * Time.deltaTime);
                if (PoliceMan.transform.position.x >= -2f)
                {
                    // The flag lets the canvas switch and the deactivation run only on the first
                    // step that finds the police at or past -2.
                    if (!one)
                    {
                        one = true;
                    }
                    else
                    {
                        return;
                    }
                    canvas.targetDisplay = 0;
                    gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnBecameInvisible()
    {
    }
}
