/// <summary>
/// The thieves; names are compared with Progress.game.thief and scene object names.
/// </summary>
public enum Thief
{
    None,
    Dog,
    Batman,
    Clown,
    Giraffe,
    Raccoon
}
