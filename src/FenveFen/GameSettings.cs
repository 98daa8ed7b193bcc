/*
 * Answers whether sounds are on from the saved progress flag.
 */
namespace FenveFen
{
    public static class GameSettings
    {
        public static bool IsSoundsEnabled()
        {
            return Progress.game.isSound;
        }
    }
}
