using UnityEngine;

namespace FenveFen
{
    /// <summary>
    /// Banner, interstitial and rewarded ads of the Google network through its SDK (AdService).
    /// Native ads are not served. Rewarded videos load and show whether or not ads are enabled,
    /// since the player asks for them.
    /// </summary>
    public class GoogleAdsProvider : AdProviderBase
    {

        ProviderParams[] necessary_params = new ProviderParams[]
        {
        ProviderParams.GAD_BANNER_ID,
        ProviderParams.GAD_INTERSTITIAL_ID,
        ProviderParams.GAD_REWARDED_ID
        };

        // The banner sits at the bottom until RefreshBannerAd moves it.
        AdsInterop.AdPosition ad_pos = AdsInterop.AdPosition.Bottom_Centered;
        AdsInterop.AdSize ad_size = AdsInterop.AdSize.Standard_banner_320x50;

        // The ids last requested, which the loaded ads belong to.
        string banner_unit, interstitial_unit, rewarded_unit;

        public GoogleAdsProvider() : base() { }

        public override AdNetwork GetNetworkType() { return AdNetwork.GAD; }

        protected override ProviderParams GetBannerParam() { return ProviderParams.GAD_BANNER_ID; }
        protected override ProviderParams GetInterstitialParam() { return ProviderParams.GAD_INTERSTITIAL_ID; }
        protected override ProviderParams GetNativeParam() { return ProviderParams.GAD_NATIVE_ID; }
        protected override ProviderParams GetRewardedParam() { return ProviderParams.GAD_REWARDED_ID; }

        public override ProviderParams[] GetNecessaryParams() { return necessary_params; }

        public override void DisableAds()
        {
            ads_enabled = false;
            HideBanner();
        }

        /// <summary>
        /// Slots that did not load while ads were off load now.
        /// </summary>
        public override void EnableAds()
        {
            ads_enabled = true;
            if (!banner_ready)
            {
                LoadBanner();
            }
            if (!interstitial_ready)
            {
                LoadInterstitial();
            }
        }

        protected override void RequestBanner(string id, bool forse)
        {
            banner_loading = true;
            HideBanner();
            banner_unit = id;
            last_banner_request = Time.time;
            AdService.Load(id, (loaded) => { BannerReadyChanged(loaded); });
        }

        /// <summary>
        /// As the native refresh: the banner is dropped and reloads at once in its new place.
        /// </summary>
        public override void RefreshBannerAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size)
        {
            this.ad_pos = ad_pos;
            this.ad_size = ad_size;
            BannerReadyChanged(false, true);
        }

        /// <summary>
        /// Only a loaded banner shows, and only while ads are enabled.
        /// </summary>
        protected override void ShowBanner()
        {
            if (banner_ready && ads_enabled && !banner_visible)
            {
                banner_visible = true;
                AdService.ShowBanner(banner_unit, ad_pos + " " + ad_size);
            }
        }

        protected override void HideBanner()
        {
            if (banner_visible)
            {
                banner_visible = false;
                AdService.HideBanner(banner_unit);
            }
        }

        protected override void RequestInterstitial(string id, bool forse)
        {
            interstitial_loading = true;
            interstitial_unit = id;
            last_interstitial_request = Time.time;
            AdService.Load(id, (loaded) => { InterstitialReadyChanged(loaded); });
        }

        /// <summary>
        /// False when no interstitial is loaded or ads are off. A closed one is used up, so the
        /// next one loads.
        /// </summary>
        public override bool ShowInterstitialAd()
        {
            if (!interstitial_ready || !ads_enabled)
            {
                return false;
            }
            AdService.Show(interstitial_unit, InterstitialShown, (watched) =>
            {
                InterstitialClosed();
                InterstitialReadyChanged(false);
            });
            return true;
        }

        protected override void RequestRewardedAd(string id, bool forse)
        {
            rewarded_loading = true;
            rewarded_unit = id;
            last_rewarded_request = Time.time;
            AdService.Load(id, (loaded) => { RewardedReadyChanged(loaded); });
        }

        /// <summary>
        /// False when no video is loaded. The reward comes before the close, and only for a video
        /// watched to its end.
        /// </summary>
        public override bool ShowRewardedAd()
        {
            if (!rewarded_ready)
            {
                return false;
            }
            AdService.Show(rewarded_unit, RewardedShown, (watched) =>
            {
                if (watched)
                {
                    RewardedCompleted();
                }
                RewardedClosed();
                RewardedReadyChanged(false);
            });
            return true;
        }
    }
}
