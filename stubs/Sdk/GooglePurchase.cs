// Stand-in for Prime31's GooglePurchase: a purchase read from its dictionary (the store's JSON field names).
using System.Collections.Generic;

namespace Prime31
{
    /// <summary>
    /// Holds only five of the store's purchase fields; Prime31's class also carries purchase time,
    /// state, signature and the original JSON.
    /// </summary>
    public class GooglePurchase
    {
        public string productId { get; private set; }
        public string developerPayload { get; private set; }
        public string purchaseToken { get; private set; }
        public string packageName { get; private set; }
        public string orderId { get; private set; }

        public GooglePurchase(Dictionary<string, object> dict)
        {
            productId = Get(dict, "productId");
            developerPayload = Get(dict, "developerPayload");
            purchaseToken = Get(dict, "purchaseToken");
            packageName = Get(dict, "packageName");
            orderId = Get(dict, "orderId");
        }

        static string Get(Dictionary<string, object> dict, string key)
        {
            object value;
            return dict.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        public override string ToString()
        {
            return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, packageName: {2}, purchaseToken: {3}, developerPayload: {4}",
                productId, orderId, packageName, purchaseToken, developerPayload);
        }
    }
}
