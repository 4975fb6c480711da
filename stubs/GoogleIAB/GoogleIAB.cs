/*
 * Stand-in for the Google Play billing plugin (Prime31 GoogleIAB): no store is reached and nothing
 * is ever paid. Billing is supported, the store knows no product, and every purchase comes back
 * cancelled by the user (response -1005); the answers arrive on a later frame, as the store's do.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class GoogleIAB
    {
        /// <summary>The store's answer when the user cancels a purchase.</summary>
        public const int UserCancelledResponse = -1005;

        public static void init(string publicKey)
        {
            Debug.Log("GoogleIAB stand-in: init");
            GoogleIABManager.Raise(() => GoogleIABManager.RaiseBillingSupported());
        }

        public static void queryInventory(string[] skus)
        {
            Debug.Log("GoogleIAB stand-in: queryInventory of " + skus.Length + " products; the store knows none");
            GoogleIABManager.Raise(() => GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>()));
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            Debug.Log("GoogleIAB stand-in: purchaseProduct " + sku + " is not paid");
            GoogleIABManager.Raise(() => GoogleIABManager.RaisePurchaseFailed("User cancelled", UserCancelledResponse));
        }

        public static void consumeProduct(string sku)
        {
            Debug.Log("GoogleIAB stand-in: consumeProduct " + sku + ", which was never bought");
            GoogleIABManager.Raise(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned"));
        }
    }
}
