/*
 * Configures GoogleAdsProvider for the MidGAD network, which covers only banner and interstitial
 * ads. It reports the MIDGAD banner and interstitial parameter keys and lists both as necessary.
 * Native and rewarded params are not overridden, so the base class behaviour applies to those.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

namespace FenveFen
{
    public class MidGoogleAdsProvider : GoogleAdsProvider
    {

        const ProviderParams banner_param = ProviderParams.MIDGAD_BANNER_ID;
        const ProviderParams interstitial_param = ProviderParams.MIDGAD_INTERSTITIAL_ID;

        ProviderParams[] necessary_params = new ProviderParams[]
        {
        ProviderParams.MIDGAD_BANNER_ID,
        ProviderParams.MIDGAD_INTERSTITIAL_ID
        };

        AdNetwork net = AdNetwork.MidGAD;

        public MidGoogleAdsProvider() : base() {   }

        public override AdNetwork GetNetworkType() { return net; }

        protected override ProviderParams GetBannerParam() { return banner_param; }
        protected override ProviderParams GetInterstitialParam() { return interstitial_param; }

        public override ProviderParams[] GetNecessaryParams() { return necessary_params; }

    }
}
