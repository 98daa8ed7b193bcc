using UnityEngine;

/// <summary>
/// Marks an object that ViewStartingPoint_1 turns on and off (the gift and the projector).
/// </summary>
public class OnObject : MonoBehaviour
{
}
