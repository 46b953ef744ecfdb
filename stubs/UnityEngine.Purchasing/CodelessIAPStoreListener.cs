// Stand-in for the engine's purchasing package store listener (not the store): the product catalogue and the one pay hook.
using System.Globalization;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store answers unpaid: every purchase fails with PaymentDeclined.
    /// PayNextPurchase: only a test's own call may set it; the next purchase then completes and the hook
    /// clears itself. Nothing else sets it.
    /// Every product of the catalogue costs 0.99 USD.
    /// </summary>
    public class CodelessIAPStoreListener
    {
        private static readonly CodelessIAPStoreListener kInstance = new CodelessIAPStoreListener();

        public static bool PayNextPurchase;

        public static CodelessIAPStoreListener Instance
        {
            get { return kInstance; }
        }

        public Product GetProduct(string productID)
        {
            decimal price = 0.99m;
            Product product = new Product();
            product.definition.id = productID;
            product.definition.storeSpecificId = productID;
            product.definition.type = ProductType.Consumable;
            product.metadata.localizedPrice = price;
            product.metadata.isoCurrencyCode = "USD";
            product.metadata.localizedPriceString = price.ToString("0.00", CultureInfo.InvariantCulture) + " USD";
            product.metadata.localizedTitle = productID;
            return product;
        }
    }
}
