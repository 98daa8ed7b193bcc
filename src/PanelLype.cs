using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the magnifiers owned (Progress.shop.Silver.count) and refreshes on OnUpdateStars.
/// </summary>
public class PanelLype : MonoBehaviour
{
    public static Action OnUpdateStars = delegate { };
    public Text txtLype;

    void OnEnable()
    {
        OnUpdateStars += UpdateLype;
        UpdateLype();
    }

    void OnDisable()
    {
        OnUpdateStars -= UpdateLype;
    }

    void UpdateLype()
    {
        txtLype.text = Progress.shop.Silver.count.ToString();
    }
}
