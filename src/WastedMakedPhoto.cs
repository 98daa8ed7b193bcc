using UnityEngine;

/// <summary>
/// The result of a photo in mini-game 4: the thief caught on it, or a wasted shot.
/// </summary>
public class WastedMakedPhoto : MonoBehaviour
{
    public GameObject RightPhoto;
    public GameObject WastedPhoto;

    public void Activate(MakedPhotoTargetItem item, bool isThief)
    {
        gameObject.SetActive(true);
        RightPhoto.SetActive(isThief);
        WastedPhoto.SetActive(!isThief);
    }
}
