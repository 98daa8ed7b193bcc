using UnityEngine;

/// <summary>
/// Scene component that ViewMiniGames_2 holds a reference to; it has no behaviour.
/// </summary>
public class FinishShowMini_2 : MonoBehaviour
{
}
