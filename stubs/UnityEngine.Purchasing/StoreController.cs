// Stand-in for Unity IAP's store (UnityPurchasing, IStoreController, IStoreListener): the store sells the products the app opens it with, at their prices in dollars; billing answers unpaid (every purchase fails) unless the store's `paid` is set.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        void ProcessPurchase(Product product);
        void OnPurchaseFailed(Product product);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public static class UnityPurchasing
    {
        // Opens the store with the products (id and price in dollars) and hands the listener its controller.
        public static void Initialize(IStoreListener listener, Dictionary<string, float> prices) =>
            listener.OnInitialized(new StoreController(listener, prices));
    }

    public class StoreController : IStoreController
    {
        private readonly IStoreListener listener;

        // Host API: whether the billing answers paid; off, every purchase fails.
        public bool paid;

        public StoreController(IStoreListener listener, Dictionary<string, float> prices)
        {
            this.listener = listener;
            products = new ProductCollection(prices.Select(p => new Product(new ProductDefinition(p.Key),
                new ProductMetadata("$" + p.Value.ToString("0.00", CultureInfo.InvariantCulture)))).ToArray());
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (paid && product != null) listener.ProcessPurchase(product);
            else listener.OnPurchaseFailed(product);
        }
    }
}
