/*
 * Provides a shared base for ad network providers that keeps per-format unit ids and ready,
 * loading and visible flags, and runs a load-and-retry cycle for banner, interstitial, rewarded
 * and native ads. Init stores the consent flags and passes a settings object to ProcessParams,
 * which looks up each format's id under a key from a Get*Param override and forces a first load
 * for each one it finds. Subclasses supply the network work (GetNetworkType, Get*Param, Request*,
 * Show*, Hide*), which throws NotImplementedException here, and report results through the
 * *ReadyChanged methods. Those methods raise events and then either reload at once or schedule a
 * reload after request_interval seconds through DelayedCallHandler.
 */
using System;

using UnityEngine;

using System.Collections.Generic;

namespace FenveFen
{
    public class AdProviderBase : IAdProvider
    {
        // default params
        protected bool ads_enabled = true;
        /// <summary>
        /// tagged_for_children and is_designed_for_families are set by Init and written to the log;
        /// nothing else in this class reads them.
        /// </summary>
        protected bool tagged_for_children = true;
        /// <summary>
        /// Ids start empty, so a Load* call made before ProcessParams finds an id logs the empty-id
        /// error instead of requesting.
        /// </summary>
        protected string banner_id = string.Empty;
        protected string interstitial_id = string.Empty;
        protected string native_id = string.Empty;
        protected string rewarded_id = string.Empty;

        // runtime
        protected bool banner_ready, interstitial_ready, rewarded_ready, native_ready;
        /// <summary>
        /// No code here sets a loading flag to true; while one is true, the matching Load* method
        /// skips the request unless forse is passed, and the matching *ReadyChanged clears it.
        /// </summary>
        protected bool is_designed_for_families, native_loading, rewarded_loading, banner_loading, interstitial_loading;
        protected bool banner_visible, native_visible;
        /// <summary>
        /// Serves both as the minimum gap in seconds between requests checked by CanRequestAd and
        /// as the delay for scheduled retries; SetRequestInterval replaces it.
        /// </summary>
        protected float request_interval = 10.0f;
        /// <summary>
        /// Compared with Time.time in CanRequestAd; nothing in this class writes these, so here
        /// they keep their default of 0.
        /// </summary>
        protected float last_banner_request;
        protected float last_interstitial_request;
        protected float last_native_request;
        protected float last_rewarded_request;


        #region Events
        /// <summary>
        /// Each handler receives the provider's network type and whether that format is now ready.
        /// </summary>
        public virtual event Action<AdNetwork, bool> OnBannerEvent;
        public virtual event Action<AdNetwork, bool> OnNativeEvent;
        public virtual event Action<AdNetwork, bool> OnInterstitialEvent;
        public virtual event Action<AdNetwork, bool> OnRewardedEvent;
        /// <summary>
        /// Receives the underscore-joined event names built by LogEvent.
        /// </summary>
        public virtual event Action<string> OnEventOccured;
        public virtual event Action<string, bool> OnMessageLogged;

        public virtual event Action OnInterstitialShown;
        public virtual event Action OnInterstitialClosed;
        public virtual event Action OnBannerReadyChanged;
        public virtual event Action OnNativeReadyChanged;
        public virtual event Action OnRewardedShown;
        public virtual event Action OnRewardedClosed;
        public virtual event Action OnRewardedCompleted;
        #endregion

        public override string ToString()
        {
            return GetNetworkType().ToString();
        }

        /// <summary>
        /// Example with request_interval 10 and last_time 95: at Time.time 103 the gap is 8 and the
        /// result is false; at 105 it is 10 and the result is true.
        /// </summary>
        protected virtual bool CanRequestAd(float last_time)
        {
            return UnityEngine.Time.time - last_time >= request_interval;
        }

        /// <summary>
        /// The runtime type name is prefixed so lines from different providers can be told apart;
        /// nothing is built when no handler is attached.
        /// </summary>
        protected virtual void LogMessage(string message, bool error = false)
        {
            if (OnMessageLogged != null)
                OnMessageLogged(this.GetType().ToString() + " " + message, error);
        }

        protected virtual void LogEvent(string message)
        {
            // For message "banner loaded" the result is the network name, an underscore, then
            // "banner_loaded"; every space, including any from the network name, becomes an
            // underscore.
            string ev = (GetNetworkType() + "_" + message).Replace(' ', '_');

            if (OnEventOccured != null)
                OnEventOccured(ev);
        }

        #region Public_API
        public virtual void DisableAds()
        {
            ads_enabled = false;
            throw new System.NotImplementedException();
        }

        public virtual void EnableAds()
        {
            ads_enabled = true;
            throw new System.NotImplementedException();
        }

        public virtual AdNetwork GetNetworkType()
        {
            throw new NotImplementedException();
        }

        protected virtual ProviderParams GetBannerParam()
        {
            throw new NotImplementedException();
        }

        protected virtual ProviderParams GetInterstitialParam()
        {
            throw new NotImplementedException();
        }

        protected virtual ProviderParams GetNativeParam()
        {
            throw new NotImplementedException();
        }

        protected virtual ProviderParams GetRewardedParam()
        {
            throw new NotImplementedException();
        }

        public virtual ProviderParams[] GetNecessaryParams()
        {
            throw new NotImplementedException();
        }

        public virtual void SetRequestInterval(float interval)
        {
            request_interval = interval;
        }

        /// <summary>
        /// Flags are stored before ProcessParams runs, so the loads it triggers see the new
        /// ads_enabled value.
        /// </summary>
        public virtual void Init(bool ads_enabled, bool children_tagged, bool for_families, object settings)
        {
            this.tagged_for_children = children_tagged;
            this.is_designed_for_families = for_families;
            this.ads_enabled = ads_enabled;

            LogMessage("Initialising with ads_enabled=" + this.ads_enabled + ", tagged_for_children=" + tagged_for_children + ", is_designed_for_families=" + is_designed_for_families);

            ProcessParams(settings);
        }

        protected virtual void ProcessParams(object settings)
        {
            // The cast yields null for a null settings object or any other type; then only the log
            // line runs and no ad is loaded.
            var sets = settings as Dictionary<ProviderParams, string>;

            LogMessage("Processing params: " + Utils.ConvertToString(sets));

            if (sets != null)
            {
                // TryGetValue assigns the out field even on a miss, setting it to null, which the
                // Load methods treat the same as an empty id.
                if (sets.TryGetValue(GetBannerParam(), out this.banner_id))
                {
                    LogMessage("banner initialised");

                    // forse is true so the first request goes out even if a loading flag is still
                    // set.
                    LoadBanner(true);
                }

                if (sets.TryGetValue(GetInterstitialParam(), out this.interstitial_id))
                {
                    LogMessage("interstitial initialised");

                    LoadInterstitial(true);
                }

                if (sets.TryGetValue(GetRewardedParam(), out this.rewarded_id))
                {
                    LogMessage("rewarded initialised");

                    LoadRewardedVideoAd(true);
                }

                if (sets.TryGetValue(GetNativeParam(), out this.native_id))
                {
                    LogMessage("native_ad initialised");

                    LoadNativeAd(true);
                }
            }
        }

        #region Banner
        protected virtual string GetBannerID()
        {
            return banner_id;
        }

        protected virtual string GetInterstitialID()
        {
            return interstitial_id;
        }

        protected virtual string GetNativeID()
        {
            return native_id;
        }

        protected virtual string GetRewardedID()
        {
            return rewarded_id;
        }

        protected virtual void RequestBanner(string id, bool forse)
        {
            throw new System.NotImplementedException();
        }

        protected virtual void LoadBanner(bool forse = false)
        {
            LogMessage("LoadBanner, forse = " + forse + ", banner_loading = " + banner_loading);


            // forse only bypasses the in-flight check; disabled ads and an empty id still stop the
            // request.
            if (!banner_loading || forse)
            {
                string bId = GetBannerID();

                if (ads_enabled)
                {
                    if (!string.IsNullOrEmpty(bId))
                    {
                        RequestBanner(bId, forse);
                    }
                    else
                    {
                        LogMessage("BannerRequestError empty id", true);
                    }
                }
            }

            // Runs on every call, whether or not a request was made, so any reload takes the
            // banner off screen.
            HideBanner();
        }

        public virtual bool IsBannerAdAvailable()
        {
            return banner_ready;
        }

        public virtual void RefreshBannerAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size)
        {
            throw new NotImplementedException();
        }

        public virtual void ShowBannerAd(bool show)
        {
            if (show)
            {
                ShowBanner();
            }
            else
            {
                HideBanner();
            }
        }

        protected virtual void ShowBanner()
        {
            throw new NotImplementedException();
        }

        protected virtual void HideBanner()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// With ready true it only records the state and notifies. With ready false it reloads at
        /// once when force_load is set, when the banner had been ready, or when request_interval
        /// has passed since last_banner_request; otherwise it schedules LoadBanner after
        /// request_interval.
        /// </summary>
        protected virtual void BannerReadyChanged(bool ready, bool force_load = false)
        {
            bool was_ready = this.banner_ready;
            this.banner_ready = ready;
            // Cleared before the events fire, so a handler that calls LoadBanner is not blocked by
            // the in-flight check.
            this.banner_loading = false;

            // Here the parameterless event fires before OnBannerEvent; NativeReadyChanged raises
            // its two events in the opposite order.
            if (OnBannerReadyChanged != null)
                OnBannerReadyChanged();

            if (OnBannerEvent != null)
                OnBannerEvent(GetNetworkType(), ready);

            if (!ready)
            {
                if (force_load || was_ready || CanRequestAd(last_banner_request))
                {
                    LoadBanner();
                }
                else
                {
                    // The scheduled call passes no forse, so it is skipped if a loading flag has
                    // been set by the time it runs.
                    DelayedCallHandler.Instance.DelayedCall(() => { LoadBanner(); }, request_interval);
                }
            }
        }
        #endregion

        #region Interstitial
        protected virtual void RequestInterstitial(string id, bool forse)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Follows the same checks as LoadBanner but leaves the screen untouched.
        /// </summary>
        protected virtual void LoadInterstitial(bool forse = false)
        {
            if (!interstitial_loading || forse)
            {
                string iId = GetInterstitialID();

                if (ads_enabled)
                {

                    if (!string.IsNullOrEmpty(iId))
                    {
                        RequestInterstitial(iId, forse);
                    }
                    else
                    {
                        LogMessage("InterstitialRequestError empty id", true);
                    }
                }
            }
        }

        public virtual bool ShowInterstitialAd()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No force_load parameter here: a failed load is retried at once only after a previously
        /// ready ad was lost or once the interval has passed.
        /// </summary>
        protected virtual void InterstitialReadyChanged(bool ready)
        {
            bool was_ready = this.interstitial_ready;
            this.interstitial_ready = ready;
            // Cleared before OnInterstitialEvent so a handler's reload is not skipped as in
            // flight.
            this.interstitial_loading = false;

            if (OnInterstitialEvent != null)
                OnInterstitialEvent(GetNetworkType(), ready);


            if (!ready)
            {
                if (was_ready || CanRequestAd(last_interstitial_request))
                {
                    LoadInterstitial();
                }
                else
                {
                    DelayedCallHandler.Instance.DelayedCall(() => { LoadInterstitial(); }, request_interval);
                }
            }
        }

        protected virtual void InterstitialShown()
        {
            if (OnInterstitialShown != null)
                OnInterstitialShown();
        }

        protected virtual void InterstitialClosed()
        {
            if (OnInterstitialClosed != null)
                OnInterstitialClosed();
        }
        #endregion

        #region Rewarded
        protected virtual void RequestRewardedAd(string id, bool forse)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// forse, as in the other Load methods, only overrides the rewarded_loading check.
        /// </summary>
        protected virtual void LoadRewardedVideoAd(bool forse = false)
        {
            if (!rewarded_loading || forse)
            {
                string rId = GetRewardedID();

                if (!string.IsNullOrEmpty(rId))
                {
                    RequestRewardedAd(rId, forse);
                }
                else
                {
                    LogMessage("RewardedRequestError empty id", true);
                }
            }
        }

        public virtual bool ShowRewardedAd()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Same pattern as InterstitialReadyChanged, using last_rewarded_request for the throttle.
        /// </summary>
        protected virtual void RewardedReadyChanged(bool ready)
        {
            bool was_ready = this.rewarded_ready;
            this.rewarded_ready = ready;
            this.rewarded_loading = false;

            if (OnRewardedEvent != null)
                OnRewardedEvent(GetNetworkType(), ready);

            if (!ready)
            {
                if (was_ready || CanRequestAd(last_rewarded_request))
                {
                    LoadRewardedVideoAd();
                }
                else
                {
                    DelayedCallHandler.Instance.DelayedCall(() => { LoadRewardedVideoAd(); }, request_interval);
                }
            }
        }

        protected virtual void RewardedShown()
        {
            if (OnRewardedShown != null)
                OnRewardedShown();
        }

        protected virtual void RewardedClosed()
        {
            if (OnRewardedClosed != null)
                OnRewardedClosed();
        }

        protected virtual void RewardedCompleted()
        {
            if (OnRewardedCompleted != null)
                OnRewardedCompleted();
        }
        #endregion

        #region NativeAds
        public virtual bool IsNativeAdAvailable()
        {
            return native_ready;
        }

        protected virtual void RequestNativeAd(string id, bool forse)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reached from LoadNativeAd when the native id is null or empty, so the argument is always
        /// one of those.
        /// </summary>
        protected virtual void OnNativeRequestError(string id)
        {
            LogMessage("NativeRequestError empty id", true);
        }

        /// <summary>
        /// Mirrors LoadBanner, routing the empty-id case through the overridable
        /// OnNativeRequestError.
        /// </summary>
        protected virtual void LoadNativeAd(bool forse = false)
        {
            if (!native_loading || forse)
            {
                string nId = GetNativeID();

                if (ads_enabled)
                {
                    if (!string.IsNullOrEmpty(nId))
                    {
                        RequestNativeAd(nId, forse);
                    }
                    else
                    {
                        OnNativeRequestError(nId);
                    }
                }
            }

            // Runs on every call, so each reload, including one started by RefreshNativeAd, hides
            // the native ad.
            HideNativeAd();
        }

        public virtual void ShowNativeAd(bool show)
        {
            if (show)
                ShowNativeAd();
            else
                HideNativeAd();
        }

        public virtual void RefreshNativeAd(AdsInterop.AdPosition ad_pos, AdsInterop.AdSize ad_size)
        {
            // Marks the ad not ready and raises both native events with false; force_load makes
            // the reload immediate, skipping the throttle, though LoadNativeAd still skips it
            // while native_loading is set.
            this.NativeReadyChanged(false, true);

            // The reload path hides the ad, so one that was on screen before the refresh is shown
            // again.
            if (!native_visible)
                HideNativeAd();
            else
                ShowNativeAd();
        }

        protected virtual void ShowNativeAd()
        {
            throw new NotImplementedException();
        }

        protected virtual void HideNativeAd()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Native Ad
        /// </summary>
        protected virtual void NativeReadyChanged(bool ready, bool force_load = false)
        {
            // was_ready lets a freshly lost ad be replaced at once without waiting out
            // request_interval.
            bool was_ready = this.native_ready;
            this.native_ready = ready;
            this.native_loading = false;

            // Readiness is reported before the parameterless change event, the reverse of the
            // banner order.
            if (OnNativeEvent != null)
                OnNativeEvent(GetNetworkType(), ready);

            if (OnNativeReadyChanged != null)
                OnNativeReadyChanged();

            // Example with interval 10, last_native_request 0 and Time.time 4, after a failed load
            // that was never ready and no force: the gap is 4, so LoadNativeAd is scheduled 10
            // seconds later.
            if (!ready)
            {
                if (force_load || was_ready || CanRequestAd(last_native_request))
                {
                    LoadNativeAd();
                }
                else
                {
                    DelayedCallHandler.Instance.DelayedCall(() => { LoadNativeAd(); }, request_interval);
                }
            }
        }
        #endregion
        #endregion Public_API
    }
}
