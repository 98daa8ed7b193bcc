using System;
using UnityEngine;

/// <summary>
/// Runs mini-game 5: starts the chase timer and, when the chase ends, records the arrest and shows
/// the win panel.
/// </summary>
public class ViewMiniGames_5 : MonoBehaviour
{
    public MessageView message;
    public Timer timer;

    /// <summary>
    /// Cleared by the player while his broken glass is shown; he then raises OnShowEndMassege.
    /// </summary>
    public static bool ISshowEndMassege = true;
    public static Action OnShowEndMassege = delegate { };

    void Awake()
    {
        ISshowEndMassege = true;
    }

    void OnEnable()
    {
        PlayerMiniGames_5.OnShiefCatched += ShiefCatched;
        OnShowEndMassege += ShowEndMassege;
    }

    void OnDisable()
    {
        PlayerMiniGames_5.OnShiefCatched -= ShiefCatched;
        OnShowEndMassege -= ShowEndMassege;
    }

    void Start()
    {
        // Mini-game 5 reads its time limit from entry 4 of the config list.
        timer.Init(MiniGamesConfic.instance.Minigames[4].MaxTime);
        timer.StartTimer();
    }

    /// <summary>
    /// He is arrested only with his own tool, handed out at stage 5 of the starting point; the
    /// finish preview there plays the catch or the escape from this.
    /// </summary>
    void ShiefCatched(ShiefAIMiniGames_5 shief)
    {
        timer.StopTimer();
        if (Progress.thiefs.GetThief(Progress.game.thief).ObjectAvailable)
        {
            Progress.thiefs.GetThief(Progress.game.thief).Caught = true;
        }
        if (ISshowEndMassege)
        {
            ShowEndMassege();
        }
    }

    void ShowEndMassege()
    {
        message.ShowPanelWin(5, timer.totalTime);
        Progress.miniGames.NextMiniGames();
    }
}
