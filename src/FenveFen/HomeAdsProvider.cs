/*
 * Supplies ad unit ids for the HomeAds network on top of GoogleAdsProvider, rotating through a
 * list of ids for each ad format. SetHomeAdsIDs stores a list under its ProviderParams key and
 * restarts that format's rotation. Each later banner, interstitial, native or rewarded id request
 * then moves one step round-robin through the list. When no list has been set, or the list is
 * empty, the id from the base class is returned unchanged. The small overrides tell the base class
 * which network this is and which four parameter keys it needs.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System;

namespace FenveFen
{
    public class HomeAdsProvider : GoogleAdsProvider, IAdProvider, IHomeAdsProvider
    {

        const ProviderParams banner_param = ProviderParams.HOMEADS_BANNER_ID;
        const ProviderParams interstitial_param = ProviderParams.HOMEADS_INTERSTITIAL_ID;
        const ProviderParams native_param = ProviderParams.HOMEADS_NATIVE_ID;
        const ProviderParams rewarded_param = ProviderParams.HOMEADS_REWARDED_ID;

        string[] banner_ids;
        string[] interstitial_ids;
        string[] native_ids;
        string[] rewarded_ids;

        ProviderParams[] necessary_params = new ProviderParams[]
        {
        ProviderParams.HOMEADS_BANNER_ID,
        ProviderParams.HOMEADS_INTERSTITIAL_ID,
        ProviderParams.HOMEADS_NATIVE_ID,
        ProviderParams.HOMEADS_REWARDED_ID
        };

        AdNetwork net = AdNetwork.HomeAds;
        /// <summary>
        /// Each iterator starts at -1 so that the first request moves it to index 0 and returns the
        /// first id in the list.
        /// </summary>
        int banner_iterator = -1;
        int interstitial_iterator = -1;
        int native_iterator = -1;
        int rewarded_iterator = -1;

        public HomeAdsProvider() : base() {  }

        public override AdNetwork GetNetworkType() { return net; }

        protected override ProviderParams GetBannerParam() { return banner_param; }
        protected override ProviderParams GetInterstitialParam() { return interstitial_param; }
        protected override ProviderParams GetNativeParam() { return native_param; }
        protected override ProviderParams GetRewardedParam() { return rewarded_param; }

        public override ProviderParams[] GetNecessaryParams() { return necessary_params; }



        protected override string GetBannerID()
        {
            // The base class id is the fallback, and it is kept only if GetNextID finds no list to
            // rotate through.
            string id = base.GetBannerID();

            GetNextID(banner_ids, ref banner_iterator, ref id);
            LogMessage("GetNextBannerID [" + banner_iterator + "] = \"" + id + "\"");

            return id;
        }

        protected override string GetInterstitialID()
        {
            string id = base.GetInterstitialID();

            GetNextID(interstitial_ids, ref interstitial_iterator, ref id);
            LogMessage("GetNextInterstitialID [" + interstitial_iterator + "] = \"" + id + "\"");

            return id;
        }

        protected override string GetNativeID()
        {
            string id = base.GetNativeID();

            GetNextID(native_ids, ref native_iterator, ref id);
            LogMessage("GetNextNativeID [" + native_iterator + "] = \"" + id + "\"");

            return id;
        }

        protected override string GetRewardedID()
        {
            string id = base.GetRewardedID();

            GetNextID(rewarded_ids, ref rewarded_iterator, ref id);
            LogMessage("GetNextRewardedID [" + rewarded_iterator + "] = \"" + id + "\"");

            return id;
        }



        /// <summary>
        /// Moves iterator forward modulo the list length and replaces id with the entry there. With
        /// three ids the iterator goes -1 → 0, 1, 2, 0, and so on. With a null or empty list, both
        /// iterator and id are left as they were. Because iterator is passed by ref, each format
        /// keeps its own rotation position between calls.
        /// </summary>
        void GetNextID(string[] ids, ref int iterator, ref string id)
        {
            if (ids != null && ids.Length > 0)
            {
                iterator = (iterator + 1) % ids.Length;
                id = ids[iterator];
            }

        }



        /// <summary>
        /// Any param other than the four HOMEADS id keys falls through the switch, and its ids are
        /// dropped without a message.
        /// </summary>
        public void SetHomeAdsIDs(ProviderParams param, string[] ids)
        {
            switch (param)
            {
                case ProviderParams.HOMEADS_BANNER_ID:
                    SetBannerIds(ids);
                    break;
                case ProviderParams.HOMEADS_NATIVE_ID:
                    SetNativeIds(ids);
                    break;
                case ProviderParams.HOMEADS_INTERSTITIAL_ID:
                    SetInterstitialIds(ids);
                    break;
                case ProviderParams.HOMEADS_REWARDED_ID:
                    SetRewardedIds(ids);
                    break;
            }
        }

        /// <summary>
        /// The array is stored as passed, not copied. Resetting the iterator makes the next request
        /// start again from the first id of the new list.
        /// </summary>
        void SetBannerIds(string[] ids)
        {
            LogMessage("Banners set to: " + Utils.ConvertToString(ids));
            banner_ids = ids;
            banner_iterator = -1;
        }

        void SetInterstitialIds(string[] ids)
        {
            LogMessage("Interstitials set to: " + Utils.ConvertToString(ids));
            interstitial_ids = ids;
            interstitial_iterator = -1;
        }

        void SetNativeIds(string[] ids)
        {
            LogMessage("Natives set to: " + Utils.ConvertToString(ids));
            native_ids = ids;
            native_iterator = -1;
        }

        void SetRewardedIds(string[] ids)
        {
            LogMessage("Rewardeds set to: " + Utils.ConvertToString(ids));
            rewarded_ids = ids;
            rewarded_iterator = -1;
        }

    }
}
