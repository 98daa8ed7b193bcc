/// <summary>
/// Camera places of mini-game 3; none keeps the camera where it is.
/// </summary>
public enum positionCamera
{
    none,
    up_1,
    up_2,
    Down_1,
    Down_2
}
