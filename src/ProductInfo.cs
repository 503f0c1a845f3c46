/// <summary>
/// Holds a product's formatted price, currency code and identifier as strings.
/// </summary>
public class ProductInfo
{
        public string formattedPrice;
        public string currencyCode;
        public string productIdentifier;
}
