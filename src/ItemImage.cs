/*
 * Holds one carousel image's rect, raw image and photo name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemImage : MonoBehaviour
{

    public RectTransform Reck;
    public RawImage RawImg;
    public string Name;

}
