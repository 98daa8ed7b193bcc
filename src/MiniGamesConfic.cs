/*
 * A single settings asset is found by the instance getter on first read and cached; callers index
 * Minigames with the mini-game number minus one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per mini-game settings, loaded from Resources like MostWantedConfig; entry 0 is mini-game 1.
/// </summary>
public class MiniGamesConfic : ScriptableObject
{
    [System.Serializable]
    public class MiniGame
    {
        public float MaxTime;
    }

    public List<MiniGame> Minigames = new List<MiniGame>();

    private static MiniGamesConfic _instance = null;
    public static MiniGamesConfic instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load("MiniGamesConfic") as MiniGamesConfic;
                if (_instance == null)
                {
                    // Without the asset an empty config is made and cached, so any Minigames index
                    // then throws.
                    _instance = ScriptableObject.CreateInstance<MiniGamesConfic>();
                }
            }
            return _instance;
        }
    }
}
