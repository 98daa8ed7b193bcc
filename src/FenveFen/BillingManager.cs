using System;
using UnityEngine.Purchasing;

namespace FenveFen
{
    /// <summary>
    /// In-app purchases through the store. The store keeps what was bought, so a non-consumable
    /// stays purchased across runs.
    /// </summary>
    public class BillingManager
    {
        public enum Products
        {
            // No ads, and every tool (ViewStartingPoint_1.BuyMega).
            SKU_ADMOB
        }

        public static readonly BillingManager Instance = new BillingManager();

        // The bool is whether the product is consumable; every product here is not.
        public static event Action<Products, bool> OnPurchaseSucceded;
        public static event Action<Products, bool> OnPurchaseCancelled;
        public static event Action OnPurchaseFailure;

        public static bool IsProductPurchased(Products product)
        {
            return Store.Owns(product.ToString());
        }

        public void Purchase(Products product)
        {
            Store.Buy(product.ToString(), (answer) =>
            {
                switch (answer)
                {
                    case PurchaseAnswer.Paid:
                        if (OnPurchaseSucceded != null) { OnPurchaseSucceded(product, false); }
                        break;
                    case PurchaseAnswer.Cancelled:
                        if (OnPurchaseCancelled != null) { OnPurchaseCancelled(product, false); }
                        break;
                    default:
                        if (OnPurchaseFailure != null) { OnPurchaseFailure(); }
                        break;
                }
            });
        }
    }
}
