namespace FenveFen
{
    /// <summary>
    /// The game's scenes; each name is the scene's name in the build.
    /// </summary>
    public enum Scenes
    {
        InitScene,
        MainMenu,
        Office,
        startingPoint_1,
        MiniGame_1,
        MiniGame_2,
        MiniGame_3,
        MiniGame_4,
        MiniGame_5,
        Shop,
        Push,
        RateMeScene,
        Sample
    }
}
