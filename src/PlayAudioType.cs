/// <summary>
/// Which mute flag a clip follows: Progress.game.isSound or isMusic.
/// </summary>
public enum PlayAudioType
{
    Sound,
    Music
}
