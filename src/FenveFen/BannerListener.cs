/*
 * Base component that keeps something in step with the banner. It re-reads the banner size and
 * position from ManagerGoogle whenever it is enabled, ads get enabled, or a banner is shown,
 * hidden or refreshed. It then hands them to the overridable BannerUpdated, with the position
 * turned into a normalized screen anchor.
 */
using UnityEngine;

namespace FenveFen
{
    public class BannerListener : MonoBehaviour
    {
        /// <summary>
        /// ContextMenu lets this run from the component's Inspector menu. Nothing happens while
        /// ManagerGoogle.Instance is null.
        /// </summary>
        [ContextMenu("UpdateBanner")]
        protected void UpdateBannerPanel()
        {
            if (ManagerGoogle.Instance != null)
            {
                this.BannerUpdated(
                ManagerGoogle.Instance.GetBannerSizeInPX(),
                GetAnchor(ManagerGoogle.Instance.GetAdPos()));
            }
        }
        /// <summary>
        /// Hook for subclasses, empty here. sz is the value from GetBannerSizeInPX, and anchor is
        /// the value GetAnchor derives from GetAdPos.
        /// </summary>
        protected virtual void BannerUpdated(Vector2 sz, Vector2 anchor)
        {  
        }

        /// <summary>
        /// Updates once before subscribing so the layout is right even if no event fires. The
        /// static events keep this instance referenced until OnDisable removes the same handlers.
        /// </summary>
        protected virtual void OnEnable()
        {
            this.UpdateBannerPanel();
            ManagerGoogle.OnAdsEnabled += this.HandleAdsEnabled;
            AdsInterop.OnHideBannerAd += this.UpdateBannerPanel;
            AdsInterop.OnShowBannerAd += this.HandleShowBanner;
            AdsInterop.OnRefreshBannerAd += this.HandleRefreshBanner;
        }

        protected virtual void OnDisable()
        {
            ManagerGoogle.OnAdsEnabled -= this.HandleAdsEnabled;
            AdsInterop.OnHideBannerAd -= this.UpdateBannerPanel;
            AdsInterop.OnShowBannerAd -= this.HandleShowBanner;
            AdsInterop.OnRefreshBannerAd -= this.HandleRefreshBanner;
        }

        private void HandleAdsEnabled(bool param)
        {
            this.UpdateBannerPanel();
        }

        /// <summary>
        /// The event arguments are ignored because the panel re-queries ManagerGoogle for the
        /// current state.
        /// </summary>
        private void HandleShowBanner(bool param)
        {
            this.UpdateBannerPanel();
        }

        private void HandleRefreshBanner(AdsInterop.AdPosition pos, AdsInterop.AdSize size)
        {
            this.UpdateBannerPanel();
        }

        /// <summary>
        /// Maps a position to a fraction of the screen: x is 0 at the left and 1 at the right, y is
        /// 0 at the bottom and 1 at the top, so Top_Right gives (1, 1). Undefined or any unlisted
        /// value keeps (0, 0), the bottom-left corner.
        /// </summary>
        private Vector2 GetAnchor(AdsInterop.AdPosition ad_position)
        {
            Vector2 anchor = Vector2.zero;

            switch (ad_position)
            {
                case AdsInterop.AdPosition.Bottom_Centered:
                    anchor.y = 0; anchor.x = 0.5f;
                    break;
                case AdsInterop.AdPosition.Top_Centered:
                    anchor.y = 1; anchor.x = 0.5f;
                    break;
                case AdsInterop.AdPosition.Bottom_Left:
                    anchor.y = 0; anchor.x = 0;
                    break;
                case AdsInterop.AdPosition.Bottom_Right:
                    anchor.y = 0; anchor.x = 1;
                    break;
                case AdsInterop.AdPosition.Top_Left:
                    anchor.y = 1; anchor.x = 0;
                    break;
                case AdsInterop.AdPosition.Top_Right:
                    anchor.y = 1; anchor.x = 1;
                    break;
                case AdsInterop.AdPosition.Middle_Centered:
                    anchor.y = 0.5f; anchor.x = 0.5f;
                    break;
                case AdsInterop.AdPosition.Middle_Left:
                    anchor.y = 0.5f; anchor.x = 0;
                    break;
                case AdsInterop.AdPosition.Middle_Right:
                    anchor.y = 0.5f; anchor.x = 1;
                    break;

            }

            return anchor;
        }
    }
}
