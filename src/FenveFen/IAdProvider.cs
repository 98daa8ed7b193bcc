using System;

namespace FenveFen
{
    /// <summary>
    /// An ad network as the game drives it; the bool of each ad event is whether that ad is ready.
    /// </summary>
    public interface IAdProvider
    {
        event Action<AdNetwork, bool> OnBannerEvent;
        event Action<AdNetwork, bool> OnInterstitialEvent;
        event Action<AdNetwork, bool> OnRewardedEvent;
        event Action<string, bool> OnMessageLogged;

        void Init(bool ads_enabled, bool children_tagged, bool for_families, object settings);
        ProviderParams[] GetNecessaryParams();
        void ShowBannerAd(bool show);
        void RefreshBannerAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size);
        bool ShowInterstitialAd();
        bool ShowRewardedAd();
    }
}
