/*
 * Shows a buy button for one billing product only while that product is unpurchased, and starts
 * the purchase on click. When BillingManager reports success or cancellation for the same product,
 * the button hides or shows itself again. The subscriptions made in Start stay active while the
 * object is inactive, so a cancellation can bring the button back, and OnDestroy removes them.
 */
using UnityEngine;
using FenveFen;

namespace FenveFen {
    public class PurchaseButton : ButtonClickHandler {

        public BillingManager.Products product = BillingManager.Products.SKU_ADMOB;

        void Start() {
            bool enable = !BillingManager.IsProductPurchased(product);

            gameObject.SetActive(enable);

            BillingManager.OnPurchaseSucceded += OnPurchaseSucceded;
            BillingManager.OnPurchaseCancelled += OnPurchaseCancelled;
        }

        void OnDestroy() {
            BillingManager.OnPurchaseSucceded -= OnPurchaseSucceded;
            BillingManager.OnPurchaseCancelled -= OnPurchaseCancelled;
        }

        void Action() {
            BillingManager.Instance.Purchase(product);
        }

        /// <summary>
        /// Only non-consumable purchases hide the button; consumable products stay buyable again
        /// and again.
        /// </summary>
        void OnPurchaseSucceded(BillingManager.Products _product, bool consumable) {
            if (_product == product) {
                if (!consumable) {
                    gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A cancelled non-consumable purchase makes the button visible again, in case it was
        /// hidden.
        /// </summary>
        void OnPurchaseCancelled(BillingManager.Products _product, bool consumable) {
            if (_product == product) {
                if (!consumable) {
                    gameObject.SetActive(true);
                }
            }
        }

        protected override void OnButtonClick() {
            Action();
        }
    }
}
