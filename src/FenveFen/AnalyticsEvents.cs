/*
 * Kinds of analytics event: screens, custom events, app start and close, ad and promo clicks, ad
 * errors and finished levels.
 */
namespace FenveFen
{
    /// <summary>
    /// What AnalyticsManager.LogEvent sends.
    /// </summary>
    public enum AnalyticsEvents
    {
        LogScreen,
        Custom,
        StartApplication,
        CloseApplication,
        BannerClicked,
        InterstitialClicked,
        OpenPub,
        OpenPromo,
        NeatPlugError,
        HomeAdsError,
        LevelComplete
    }
}
