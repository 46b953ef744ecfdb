// Stand-in for the engine's purchasing package buy button (not the package): a click buys its product from the store stand-in.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// On Start it shows the product's price in priceText and hooks its Button's click to PurchaseProduct.
    /// A purchase answers unpaid (it prints the refusal and gives nothing) unless
    /// CodelessIAPStoreListener.PayNextPurchase was set by a test (onPurchaseComplete with the product).
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        private static int kTransactions;

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete;
        public Text priceText;

        void Start()
        {
            if (priceText != null)
            {
                priceText.text = CodelessIAPStoreListener.Instance.GetProduct(productId).metadata.localizedPriceString;
            }
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
        }

        public void PurchaseProduct()
        {
            Product product = CodelessIAPStoreListener.Instance.GetProduct(productId);
            if (!CodelessIAPStoreListener.PayNextPurchase)
            {
                Console.WriteLine("Store: purchase of " + productId + " failed: PaymentDeclined");
                return;
            }
            CodelessIAPStoreListener.PayNextPurchase = false;
            kTransactions++;
            product.transactionID = "T" + kTransactions;
            Console.WriteLine("Store: purchased " + productId + " for " + product.metadata.localizedPriceString);
            onPurchaseComplete.Invoke(product);
        }
    }
}
