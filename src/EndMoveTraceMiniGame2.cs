using UnityEngine;

/// <summary>
/// Scene component that LupaMain holds a reference to; it has no behaviour.
/// </summary>
public class EndMoveTraceMiniGame2 : MonoBehaviour
{
}
