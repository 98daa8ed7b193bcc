using System;
using UnityEngine;

/// <summary>
/// Raises OnKeyPressed for the Escape key (the back button on phones).
/// </summary>
public class KeyListener : MonoBehaviour
{
    public static event Action<KeyCode> OnKeyPressed = delegate { };

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnKeyPressed(KeyCode.Escape);
        }
    }
}
