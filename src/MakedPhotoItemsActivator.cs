using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns on the photo targets of mini-game 4 and hands itself to each; OnStop hides every enabled
/// target.
/// </summary>
public class MakedPhotoItemsActivator : MonoBehaviour
{
    public static Action OnStop = delegate { };
    public List<MakedPhotoTargetItem> Items = new List<MakedPhotoTargetItem>();

    void Start()
    {
        foreach (var item in Items)
        {
            item.Init(this);
            item.gameObject.SetActive(true);
        }
    }
}
