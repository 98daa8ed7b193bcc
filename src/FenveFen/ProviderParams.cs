namespace FenveFen
{
    /// <summary>
    /// The ids an ad provider is set up with (see GetNecessaryParams).
    /// </summary>
    public enum ProviderParams
    {
        GAD_BANNER_ID,
        GAD_INTERSTITIAL_ID,
        GAD_REWARDED_ID,
        GAD_NATIVE_ID,
        MIDGAD_BANNER_ID,
        MIDGAD_INTERSTITIAL_ID,
        HOMEADS_BANNER_ID,
        HOMEADS_INTERSTITIAL_ID,
        HOMEADS_NATIVE_ID,
        HOMEADS_REWARDED_ID
    }
}
