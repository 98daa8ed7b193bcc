namespace FenveFen
{
    /// <summary>
    /// A provider that takes turns over several ids of one format.
    /// </summary>
    public interface IHomeAdsProvider
    {
        void SetHomeAdsIDs(ProviderParams param, string[] ids);
    }
}
