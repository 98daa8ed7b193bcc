using System;

/// <summary>
/// The end of the wanted poster: OnEndPlay is raised once the poster has played.
/// </summary>
public static class WantedTop
{
    public static Action OnEndPlay = delegate { };
}
