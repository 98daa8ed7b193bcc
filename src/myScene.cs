/// <summary>
/// Scenes GameManager records; ToString() is the scene name.
/// </summary>
public enum myScene
{
    Office,
    startingPoint_1
}
