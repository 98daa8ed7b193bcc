namespace FenveFen
{
    /// <summary>
    /// A panel that leads out of the game (rate me, promo). A static one stays up under others.
    /// </summary>
    public interface IExternalLink
    {
        bool IsStatic { get; }
        void Show(bool param);
    }
}
