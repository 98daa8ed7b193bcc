/*
 * Sizes and places a BoxCollider2D over the banner area in world space, using the size and anchor
 * that BannerListener supplies.
 */
using UnityEngine;

namespace FenveFen
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class BannerPannelCollider : BannerListener
    {

        BoxCollider2D collider2d;
        Transform tr;

        public float margin = 0.2f;

        // Use this for initialization
        void Awake()
        {
            this.collider2d = this.GetComponent<BoxCollider2D>();
            this.tr = this.transform;
        }

        protected override void BannerUpdated(Vector2 sz, Vector2 anchor)
        {
            if (ManagerGoogle.Instance != null && this.collider2d != null)
            {
                Vector2 sizeInPx = new Vector2();
                Vector2 positionInPx = new Vector2();
                Camera cam = Camera.main;
                if (cam == null)
                    cam = GameObject.FindObjectOfType<Camera>();
                if (cam != null)
                {
                    // Converting both sz and the screen origin and subtracting them turns a
                    // screen-space size into a world-space size.
                    Vector2 maxWorld = cam.ScreenToWorldPoint(sz);
                    Vector2 zeroWorld = cam.ScreenToWorldPoint(Vector2.zero);
                    sizeInPx = maxWorld - zeroWorld;

                    positionInPx = new Vector2(
                        Screen.width * anchor.x,
                        Screen.height * anchor.y);
                    positionInPx = cam.ScreenToWorldPoint(positionInPx);
                }

                Vector2 offset = sizeInPx * 0.5f;

                // Both axes grow by a share of the height: with size (4, 0.6) and margin 0.2, each
                // gains 0.12, giving (4.12, 0.72). The offset is taken before this, so the margin
                // spreads equally around the box centre.
                sizeInPx.x += sizeInPx.y * margin;
                sizeInPx.y += sizeInPx.y * margin;

                this.collider2d.size = sizeInPx;

                // Anchor components 0, 0.5 and 1 become offset factors 1, 0 and -1, moving the box
                // inward from the edge it is pinned to. A bottom-centred anchor (0.5, 0) gives
                // offset (0, h/2), so the box sits just above the bottom edge.
                anchor *= -2f;
                offset.x *= (anchor.x + 1);
                offset.y *= (anchor.y + 1);

                this.collider2d.offset = offset;

                this.tr.position = positionInPx;
            }
        }
    }
}
