// Stand-in for Prime31's Google in-app billing plugin (GoogleIAB, GoogleIABManager): no store here, so
// a purchase fails as not paid unless a test sets GoogleIAB.s_test_pay (or s_test_cancel: the user cancels).
// The store's catalogue holds the game's gem packs at the prices IapUtil shows. Events fire at once, on the caller's thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class GoogleIABManager
    {
        public static Action billingSupportedEvent;
        public static Action<string> billingNotSupportedEvent;
        public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static Action<string> queryInventoryFailedEvent;
        public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static Action<GooglePurchase> purchaseSucceededEvent;
        public static Action<string, int> purchaseFailedEvent;
        public static Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static Action<string> consumePurchaseFailedEvent;
    }

    public static class GoogleIAB
    {
        /// <summary>Only for tests, set by the test's own call: purchases then succeed as paid. Nothing in the game sets it.</summary>
        public static bool s_test_pay = false;
        /// <summary>Only for tests: an unpaid store dialog reports a cancel by the user instead of a failure.</summary>
        public static bool s_test_cancel = false;

        const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1, BILLING_RESPONSE_RESULT_ERROR = 6;
        static readonly Dictionary<string, string> s_catalogue = new Dictionary<string, string> {
            { "10gems6", "US$0.99" }, { "50gems6", "US$4.99" }, { "100gems6", "US$9.99" },
            { "240gems6", "US$19.99" }, { "665gems6", "US$49.99" }, { "1600gems6", "US$99.99" } };
        static bool s_billing_supported = false;
        static Dictionary<string, GooglePurchase> s_owned = new Dictionary<string, GooglePurchase>();

        public static void init(string public_key)
        {
            Debug.Log("[GoogleIAB] init");
            if (GoogleIABManager.billingSupportedEvent != null) GoogleIABManager.billingSupportedEvent();
        }

        public static bool isBillingSupported() { return s_billing_supported; }

        public static void setBillingSupported(bool supported)
        {
            Debug.Log("[GoogleIAB] setBillingSupported " + supported);
            s_billing_supported = supported;
        }

        /// <summary>Answers with the owned, unconsumed purchases and a SKU for each asked id the catalogue holds.</summary>
        public static void queryInventory(string[] skus)
        {
            Debug.Log("[GoogleIAB] queryInventory " + (skus == null ? "null" : string.Join(",", skus)));
            if (skus == null)
            {
                if (GoogleIABManager.queryInventoryFailedEvent != null) GoogleIABManager.queryInventoryFailedEvent("no skus given");
                return;
            }
            List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
            foreach (string sku in skus)
                if (s_catalogue.ContainsKey(sku)) infos.Add(new GoogleSkuInfo(sku, s_catalogue[sku]));
            if (GoogleIABManager.queryInventorySucceededEvent != null)
                GoogleIABManager.queryInventorySucceededEvent(new List<GooglePurchase>(s_owned.Values), infos);
        }

        public static void purchaseProduct(string sku, string developer_payload)
        {
            Debug.Log("[GoogleIAB] purchaseProduct " + sku + " payload " + developer_payload + (s_test_pay ? " (test pay)" : ""));
            if (!s_test_pay)
            {
                if (GoogleIABManager.purchaseFailedEvent == null) return;
                if (s_test_cancel) GoogleIABManager.purchaseFailedEvent("User canceled", BILLING_RESPONSE_RESULT_USER_CANCELED);
                else GoogleIABManager.purchaseFailedEvent("Purchase not paid: no store here", BILLING_RESPONSE_RESULT_ERROR);
                return;
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("productId", sku);
            dic.Add("developerPayload", developer_payload);
            dic.Add("purchaseToken", Guid.NewGuid().ToString("N"));
            dic.Add("packageName", "");
            GooglePurchase purchase = new GooglePurchase(dic);
            s_owned[sku] = purchase;
            if (GoogleIABManager.purchaseCompleteAwaitingVerificationEvent != null) GoogleIABManager.purchaseCompleteAwaitingVerificationEvent(purchase.ToString(), "");
            if (GoogleIABManager.purchaseSucceededEvent != null) GoogleIABManager.purchaseSucceededEvent(purchase);
        }

        public static void consumeProduct(string sku)
        {
            Debug.Log("[GoogleIAB] consumeProduct " + sku);
            GooglePurchase purchase;
            if (s_owned.TryGetValue(sku, out purchase))
            {
                s_owned.Remove(sku);
                if (GoogleIABManager.consumePurchaseSucceededEvent != null) GoogleIABManager.consumePurchaseSucceededEvent(purchase);
            }
            else if (GoogleIABManager.consumePurchaseFailedEvent != null)
                GoogleIABManager.consumePurchaseFailedEvent("Item not owned: " + sku);
        }
    }
}
