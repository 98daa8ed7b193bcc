using UnityEngine;

/// <summary>
/// The win panel's rules: the stars of a round, base of MessageView.
/// </summary>
public class MessageModel : MonoBehaviour
{
    /// <summary>
    /// None when time ran out (time 0); otherwise 50 for an instant finish down to 10 at the
    /// mini-game's MaxTime. Also keeps the best of them as that mini-game's BestResult, so calling
    /// it again with the same arguments changes nothing.
    /// </summary>
    public int GetStarsOnMiniGames(int miniGame, float time)
    {
        if (time <= 0)
        {
            return 0;
        }
        float maxTime = MiniGamesConfic.instance.Minigames[miniGame - 1].MaxTime;
        int stars = 10 + (int)(40 * Mathf.Clamp01(1 - time / maxTime));
        Progress.MiniGame best = Progress.miniGames.GetMiniGame(miniGame);
        if (stars > best.BestResult)
        {
            best.BestResult = stars;
        }
        return stars;
    }
}
