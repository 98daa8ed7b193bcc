using UnityEngine;

/// <summary>
/// The office scene's view; only its first-phase flag is used, cleared with a progress reset.
/// </summary>
public class OfficeView : MonoBehaviour
{
    public static bool firstPhaze;
}
