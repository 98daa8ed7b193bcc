using UnityEngine;

/// <summary>
/// The result of a photo in mini-game 4: the thief caught on it ends the game with the win panel,
/// or a wasted shot, and the hunt goes on.
/// </summary>
public class WastedMakedPhoto : MonoBehaviour
{
    public GameObject RightPhoto;
    public GameObject WastedPhoto;
    public MessageView message;

    public void Activate(MakedPhotoTargetItem item, bool isThief)
    {
        gameObject.SetActive(true);
        RightPhoto.SetActive(isThief);
        WastedPhoto.SetActive(!isThief);
        if (isThief)
        {
            MakedPhotoItemsActivator.OnStop();
            message.ShowPanelWin(4, Time.timeSinceLevelLoad);
            Progress.miniGames.NextMiniGames();
        }
    }
}
