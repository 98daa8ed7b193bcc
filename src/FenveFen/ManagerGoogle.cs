using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
    /// <summary>
    /// The game's ads: a small banner and rewarded videos through a GoogleAdsProvider and
    /// AdsInterop. Ads turned off (buying SKU_ADMOB or DisableAdmob) stay off across runs; rewarded
    /// videos, which the player asks for, stay on.
    /// </summary>
    public class ManagerGoogle : MonoBehaviour
    {
        public static ManagerGoogle Instance;

        public static event Action<bool> OnAdsEnabled;
        public static event Action OnRewardedClosed;
        public static event Action OnRewardedComplete;

        public string banner_id = "GAD_BANNER_ID";
        public string rewarded_id = "GAD_REWARDED_ID";

        const string ads_enabled_key = "ManagerGoogle:ads_enabled";

        // Where and how large GoogleAdsProvider shows its banner.
        const AdsInterop.AdPosition ad_pos = AdsInterop.AdPosition.Bottom_Centered;
        AdsInterop.AdSize ad_size = AdsInterop.AdSize.Standard_banner_320x50;

        AdProviderBase provider = new GoogleAdsProvider();
        bool ads_enabled;
        bool banner_hidden;
        bool rewarded_ready;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            ads_enabled = PlayerPrefs.GetInt(ads_enabled_key, 1) == 1 && !BillingManager.IsProductPurchased(BillingManager.Products.SKU_ADMOB);

            provider.OnBannerEvent += BannerEvent;
            provider.OnRewardedEvent += RewardedEvent;
            provider.OnRewardedCompleted += RewardedCompleted;
            provider.OnRewardedClosed += RewardedClosed;
            AdsInterop.OnShowRewarded += ShowRewardedVideoAd;
            BillingManager.OnPurchaseSucceded += PurchaseSucceded;
        }

        /// <summary>
        /// A game for children, so its ads are tagged for children and families.
        /// </summary>
        void Start()
        {
            provider.Init(ads_enabled, true, true, new Dictionary<ProviderParams, string>
            {
                { ProviderParams.GAD_BANNER_ID, banner_id },
                { ProviderParams.GAD_REWARDED_ID, rewarded_id }
            });
        }

        void OnDestroy()
        {
            AdsInterop.OnShowRewarded -= ShowRewardedVideoAd;
            BillingManager.OnPurchaseSucceded -= PurchaseSucceded;
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// The room the banner takes on screen; none while it is hidden or ads are off.
        /// </summary>
        public Vector2 GetBannerSizeInPX()
        {
            return (ads_enabled && !banner_hidden) ? ad_size.ConvertToPixels() : Vector2.zero;
        }

        public AdsInterop.AdPosition GetAdPos()
        {
            return ad_pos;
        }

        public void EnableAdmob()
        {
            SetAdsEnabled(true);
        }

        public void DisableAdmob()
        {
            SetAdsEnabled(false);
        }

        void SetAdsEnabled(bool enabled)
        {
            ads_enabled = enabled;
            PlayerPrefs.SetInt(ads_enabled_key, enabled ? 1 : 0);
            PlayerPrefs.Save();

            if (enabled)
            {
                provider.EnableAds();
                provider.ShowBannerAd(!banner_hidden);
            }
            else
            {
                provider.DisableAds();
            }

            if (OnAdsEnabled != null) { OnAdsEnabled(enabled); }
        }

        /// <summary>
        /// Banner listeners are told through AdsInterop, so they make room or give it back.
        /// </summary>
        public void HideSmallBanner(bool hide)
        {
            banner_hidden = hide;
            provider.ShowBannerAd(!hide);
            if (hide)
            {
                AdsInterop.HideBannerAd();
            }
            else
            {
                AdsInterop.ShowBannerAd();
            }
        }

        public bool IsRewardedReady()
        {
            return rewarded_ready;
        }

        /// <summary>
        /// With no video ready the video counts as closed unwatched at once. This game has no home
        /// ads, so show_home_ads is not read.
        /// </summary>
        public void ShowRewardedVideoAd(bool show_home_ads)
        {
            if (!provider.ShowRewardedAd())
            {
                RewardedClosed();
            }
        }

        void BannerEvent(AdNetwork net, bool ready)
        {
            // A loaded banner goes on screen unless the game hid it.
            if (ready)
            {
                provider.ShowBannerAd(!banner_hidden);
            }
        }

        void RewardedEvent(AdNetwork net, bool ready)
        {
            rewarded_ready = ready;
        }

        void RewardedCompleted()
        {
            if (OnRewardedComplete != null) { OnRewardedComplete(); }
            AdsInterop.RewardedCompleted();
        }

        void RewardedClosed()
        {
            if (OnRewardedClosed != null) { OnRewardedClosed(); }
            AdsInterop.RewardedClosed();
        }

        void PurchaseSucceded(BillingManager.Products product, bool consumable)
        {
            if (product == BillingManager.Products.SKU_ADMOB)
            {
                DisableAdmob();
            }
        }
    }
}
