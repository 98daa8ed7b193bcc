namespace FenveFen
{
    /// <summary>
    /// The network of each ad provider: GAD is GoogleAdsProvider's.
    /// </summary>
    public enum AdNetwork
    {
        GAD,
        MidGAD,
        HomeAds
    }
}
