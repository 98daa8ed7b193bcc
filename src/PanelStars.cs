using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the star total (Progress.game.stars) and refreshes on OnUpdateStars.
/// </summary>
public class PanelStars : MonoBehaviour
{
    public static Action OnUpdateStars = delegate { };
    public Text txtStars;

    void OnEnable()
    {
        OnUpdateStars += UpdateStars;
        UpdateStars();
    }

    void OnDisable()
    {
        OnUpdateStars -= UpdateStars;
    }

    void UpdateStars()
    {
        txtStars.text = Progress.game.stars.ToString();
    }
}
