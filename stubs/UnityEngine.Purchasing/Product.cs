// Stand-in for the engine's purchasing package product (not the package): a product with its metadata and definition.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable here; the purchasing package's ProductType also has NonConsumable and
    /// Subscription.
    /// </summary>
    public enum ProductType
    {
        Consumable,
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public string localizedTitle { get; internal set; }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class Product
    {
        internal Product()
        {
            metadata = new ProductMetadata();
            definition = new ProductDefinition();
        }

        public ProductMetadata metadata { get; private set; }
        public ProductDefinition definition { get; private set; }
        public string transactionID { get; internal set; }
    }
}
