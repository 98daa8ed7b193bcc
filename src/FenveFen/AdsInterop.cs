/*
 * Connects game code to an ad backend through static events. Request methods such as ShowBannerAd,
 * RefreshNativeAd or DisableAds raise events that a backend subscribes to. The backend reports
 * back through methods like InterstitialClosed or BannerEvent, which raise events for game
 * listeners. A request with no subscriber does nothing, except that ShowInterstitialAd and
 * ShowRewarded then return false. Show, complete and close reports are posted to
 * UnityMainThreadDispatcher so their handlers run on Unity's main thread during the dispatcher's
 * Update, while the availability reports invoke handlers at once on the caller's thread.
 */
using System;
using UnityEngine;

namespace FenveFen
{
    public static class AdsInterop
    {
        /// <summary>
        /// Width and height pair, compared by value through == and !=. ConvertToPixels scales it by
        /// Screen.dpi / 160, so at 320 dpi a 320x50 size becomes 640x100.
        /// </summary>
        public class AdSize
        {
            public int w;
            public int h;

            public AdSize(int w, int h)
            {
                this.w = w;
                this.h = h;
            }
            public static AdSize Smart_banner = new AdSize(1, 1);

            public static AdSize Standard_banner_320x50 = new AdSize(320, 50);
            public static AdSize Large_banner_320x100 = new AdSize(320, 100);
            public static AdSize IAB_medium_rectangle_300x250 = new AdSize(300, 250);
            public static AdSize IAB_fullsize_banner_468x60 = new AdSize(468, 60);
            public static AdSize IAB_leaderboard_728x90 = new AdSize(728, 90);
            public static AdSize IAB_SkyScraper_160x600 = new AdSize(160, 600);
            public static AdSize Native_banner_minimal_320x80 = new AdSize(320, 80);

            public Vector2 ToVector2()
            {
                return new Vector2(w, h);
            }

            public override bool Equals(object obj)
            {
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public override string ToString()
            {
                return "(" + w + " : " + h + ")";
            }

            /// <summary>
            /// The static form accepts null and then returns a zero vector. Screen.dpi is 0 when
            /// Unity cannot read the density, which also gives zero. At 240 dpi the factor is 1.5,
            /// so 300x250 becomes 450x375.
            /// </summary>
            public static Vector2 ConvertToPixels(AdSize size)
            {
                Vector2 sizeInPx = (size != null)
                    ? new Vector2(size.w, size.h)
                    : Vector2.zero;
                float multiply = Screen.dpi / 160.0f;
                return sizeInPx * multiply;
            }

            public Vector2 ConvertToPixels()
            {
                Vector2 sizeInPx = new Vector2(w, h);
                float multiply = Screen.dpi / 160.0f;
                return sizeInPx * multiply;
            }

            /// <summary>
            /// Two nulls are equal, and one null against an instance is unequal. Two instances are
            /// equal when both w and h match, so new AdSize(320, 50) == Standard_banner_320x50 is
            /// true. ReferenceEquals is used because writing == on the operands here would recurse
            /// into this operator.
            /// </summary>
            public static bool operator ==(AdSize s1, AdSize s2)
            {
                bool ret = false;

                if (ReferenceEquals(s1, null) && ReferenceEquals(s2, null))
                {
                    ret = true;
                }
                else
                if (!ReferenceEquals(s1, null) && !ReferenceEquals(s2, null))
                {
                    ret = (s1.w == s2.w) && (s1.h == s2.h);
                }

                return ret;
            }

            /// <summary>
            /// Exact negation of ==: false for two nulls, true when only one side is null,
            /// otherwise true if either dimension differs.
            /// </summary>
            public static bool operator !=(AdSize s1, AdSize s2)
            {
                bool ret = true;

                if ((ReferenceEquals(s1, null) && ReferenceEquals(s2, null)))
                {
                    ret = false;
                }
                else if (!ReferenceEquals(s1, null) && !ReferenceEquals(s2, null))
                {
                    ret = (s1.w != s2.w) || (s1.h != s2.h);
                }

                return ret;
            }
        }

        public enum AdPosition
        {
            Top_Centered = 0,
            Top_Left = 1,
            Top_Right = 2,
            Bottom_Centered = 3,
            Bottom_Left = 4,
            Bottom_Right = 5,
            Middle_Centered = 6,
            Middle_Left = 7,
            Middle_Right = 8,
            Undefined = 9
        }

        public static event Action<bool, bool, bool> OnInitialiseAds;
        public static event Action<bool> OnShowInterstitialAd;
        public static event Action<bool> OnShowRewarded;
        public static event Action<bool> OnShowBannerAd;
        public static event Action<bool> OnShowNativeAd;
        public static event Action OnHideBannerAd;
        public static event Action OnHideNativeAd;
        public static event Action<AdPosition, AdSize> OnRefreshBannerAd;
        public static event Action<AdPosition, AdSize> OnRefreshNativeAd;
        public static event Action OnDisableAds;
        public static event Action OnEnableAds;
        /// <summary>
        /// These are raised only from queued dispatcher work, not directly from the matching
        /// reporting method, so subscribers run on the main thread inside the dispatcher's Update.
        /// </summary>
        public static event Action OnInterstitialShown;
        public static event Action OnInterstitialClosed;
        public static event Action OnRewardedShown;
        public static event Action OnRewardedCompleted;
        public static event Action OnRewardedClosed;
        public static event Action<string, bool> OnBannerEvent;
        public static event Action<string, bool> OnInterstitialEvent;
        public static event Action<string, bool> OnRewardedEvent;
        public static event Action<string, bool> OnNativeEvent;

        public static void InitialiseAds(bool ads_enabled, bool children_tagged, bool for_families)
        {
            if (OnInitialiseAds != null) { OnInitialiseAds(ads_enabled, children_tagged, for_families); }
        }

        public static void ShowBannerAd (bool show_home_ads = false)
        {
            if (OnShowBannerAd != null) { OnShowBannerAd(show_home_ads); }
        }

        public static void HideBannerAd ()
        {
            if (OnHideBannerAd != null) { OnHideBannerAd(); }
        }

        public static void RefreshBannerAd(AdPosition ad_pos, AdSize ad_size)
        {
            if (OnRefreshBannerAd != null) { OnRefreshBannerAd(ad_pos, ad_size); }
        }

        public static void ShowNativeAd (bool show_home_ads = false)
        {
            if (OnShowNativeAd != null) { OnShowNativeAd(show_home_ads); }
        }

        public static void HideNativeAd ()
        {
            if (OnHideNativeAd != null) { OnHideNativeAd(); }
        }
        public static void RefreshNativeAd(AdPosition ad_pos, AdSize ad_size)
        {
            if (OnRefreshNativeAd != null) { OnRefreshNativeAd(ad_pos, ad_size); }
        }

        /// <summary>
        /// Returns true when at least one handler was subscribed and called, false otherwise. The
        /// result says nothing about whether an ad actually appeared.
        /// </summary>
        public static bool ShowInterstitialAd (bool show_home_ads = false)
        {
            if (OnShowInterstitialAd != null) { OnShowInterstitialAd(show_home_ads); return true; }
            else { return false; }
        }

        public static bool ShowRewarded (bool show_home_ads = false)
        {
            if (OnShowRewarded != null) { OnShowRewarded(show_home_ads); return true; }
            else { return false; }
        }

        public static void DisableAds()
        {
            if (OnDisableAds != null) {OnDisableAds();}
        }

        public static void EnableAds()
        {
            if (OnEnableAds!=null) {OnEnableAds();}
        }

        /// <summary>
        /// Reading Instance creates the dispatcher GameObject if none exists, which Unity allows
        /// only on the main thread, so a background caller needs the dispatcher to exist already.
        /// The null check runs inside the queued lambda, so it sees the subscribers present at
        /// dispatch time, not at call time.
        /// </summary>
        public static void InterstitialShown()
        {
            UnityMainThreadDispatcher.Instance.Enqueue(()=>{ if (OnInterstitialShown != null) { OnInterstitialShown(); } });
        }

        public static void InterstitialClosed()
        {
            UnityMainThreadDispatcher.Instance.Enqueue(()=>{ if (OnInterstitialClosed!=null) { OnInterstitialClosed(); } });
        }

        public static void RewardedShown()
        {
            UnityMainThreadDispatcher.Instance.Enqueue(()=>{ if (OnRewardedShown != null) { OnRewardedShown(); } });
        }

        public static void RewardedCompleted()
        {
            UnityMainThreadDispatcher.Instance.Enqueue(()=>{ if (OnRewardedCompleted != null) { OnRewardedCompleted(); } });
        }

        public static void RewardedClosed()
        {
            UnityMainThreadDispatcher.Instance.Enqueue(()=>{ if (OnRewardedClosed!=null) { OnRewardedClosed(); } });
        }

        /// <summary>
        /// Unlike the show and close reports, this invokes handlers synchronously on whatever
        /// thread calls it, passing the network string through unchanged.
        /// </summary>
        public static void BannerEvent(string net, bool available)
        {
            if (OnBannerEvent != null) { OnBannerEvent(net, available); }
        }

        public static void NativeEvent(string net, bool available)
        {
            if (OnNativeEvent != null) { OnNativeEvent(net, available); }
        }

        public static void RewardedEvent(string net, bool available)
        {
            if (OnRewardedEvent != null) { OnRewardedEvent(net, available); }
        }

        public static void InterstitialEvent(string net, bool available)
        {
            if (OnInterstitialEvent != null) { OnInterstitialEvent(net, available); }
        }
    }
}
