/*
 * Forwards this object's 2D trigger enter and exit events to static actions that any code can
 * subscribe to.
 */
using System;
using UnityEngine;

public class CarEvent : MonoBehaviour
{
    /// <summary>
    /// The empty delegate default lets Invoke run safely when nothing has subscribed.
    /// </summary>
    public static Action<Collider2D> OnColisionEnter = delegate (Collider2D _) { };
    public static Action<Collider2D> OnColisionExit = delegate (Collider2D _) { };

    void OnTriggerEnter2D(Collider2D collision)
    {
        OnColisionEnter.Invoke(collision);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        OnColisionExit.Invoke(collision);
    }
}
