// Stand-in for Prime31's GoogleSkuInfo, with the game's (productId, price) constructor; the currency code comes from the price text.
namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string productId { get; private set; }
        public string price { get; private set; }
        public string priceCurrencyCode { get; private set; }

        public GoogleSkuInfo(string product_id, string price_text)
        {
            productId = product_id;
            price = price_text;
            priceCurrencyCode = price_text != null && price_text.StartsWith("US$") ? "USD" : string.Empty;
        }

        public override string ToString()
        {
            return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}, priceCurrencyCode: {2}", productId, price, priceCurrencyCode);
        }
    }
}
