/// <summary>
/// Holds the Atlas type of IdentikitView's unused atlas list.
/// </summary>
public class AtlasCreator
{
    public class Atlas
    {
    }
}
