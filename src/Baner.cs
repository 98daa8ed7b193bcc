/*
 * Switches its own GameObject off as soon as it becomes enabled.
 */
using UnityEngine;

public class Baner : MonoBehaviour {
    private void OnEnable()
    {
        gameObject.SetActive(false);
    }
}
